<%@ Page Language="C#" Inherits="PdfConversion.Layouts.PdfConversion.Convert" %>
