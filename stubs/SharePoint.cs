// Stand-in for SharePoint, a host program that can't be had here: only the members the page and
// the other stand-ins call. Its content database is plain folders: a list is App_Data/<list guid>
// in the page's application folder, an item is its subfolder named by id, and the item's file is
// the one file inside that.
using System;
using System.IO;
using System.Linq;
using System.Web;
using Microsoft.Office.Word.Server.Service;
using Microsoft.SharePoint.Administration;

namespace Microsoft.SharePoint
{
    public class SPContext
    {
        public static SPContext Current => new SPContext();
        public SPWeb Web { get; } = new SPWeb();
        public SPSite Site { get; } = new SPSite();
    }

    public class SPWeb
    {
        public SPListCollection Lists { get; } = new SPListCollection();
    }

    public class SPListCollection
    {
        public SPList this[Guid id] => new SPList(Path.Combine(HttpRuntime.AppDomainAppPath, "App_Data", id.ToString()));
    }

    public class SPList
    {
        private readonly string folder;

        public SPList(string folder)
        {
            this.folder = folder;
        }

        public SPListItem GetItemById(int id)
        {
            return new SPListItem { File = new SPFile(Directory.GetFiles(Path.Combine(folder, id.ToString())).FirstOrDefault()) };
        }
    }

    public class SPListItem
    {
        public SPFile File { get; set; }
    }

    public class SPFile
    {
        private readonly string path;

        public SPFile(string path)
        {
            this.path = path;
        }

        public bool Exists => path != null;
        public string Name => Path.GetFileName(path);
        public Stream OpenBinaryStream() => System.IO.File.OpenRead(path);
    }

    public class SPUserToken
    {
    }

    public class SPSite
    {
        public SPWebApplication WebApplication { get; } = new SPWebApplication();
        public SPUserToken UserToken { get; } = new SPUserToken();
    }

    public class SPServiceContext
    {
        public static SPServiceContext GetContext(SPSite site) => new SPServiceContext();
    }
}

namespace Microsoft.SharePoint.Administration
{
    // A farm with Word Automation Services connected: its proxy group holds one Word proxy.
    public class SPWebApplication
    {
        public SPServiceApplicationProxyGroup ServiceApplicationProxyGroup { get; } = new SPServiceApplicationProxyGroup();
    }

    public class SPServiceApplicationProxyGroup
    {
        public SPServiceApplicationProxy[] Proxies { get; } = { new WordServiceApplicationProxy() };
    }

    public class SPServiceApplicationProxy
    {
    }
}

namespace Microsoft.SharePoint.WebControls
{
    public class LayoutsPageBase : System.Web.UI.Page
    {
    }
}
