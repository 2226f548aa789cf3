// Stand-in for IIS's management API (Microsoft.Web.Administration), which no registry here serves.
// It has only the members that iisclear uses, and keeps the sites in a file of IIS's own
// applicationHost.config form: the file named by IISCLEAR_APPHOST_CONFIG, else IIS's usual one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Web.Administration
{
    public enum ObjectState { Starting, Started, Stopping, Stopped, Unknown }

    public sealed class ServerManager : IDisposable
    {
        readonly string _file;
        readonly XDocument _doc;

        /// <summary>
        /// Reads the sites from the file once; CommitChanges writes them back.
        /// </summary>
        public ServerManager()
        {
            _file = Environment.GetEnvironmentVariable("IISCLEAR_APPHOST_CONFIG")
                ?? Environment.ExpandEnvironmentVariables(@"%windir%\System32\inetsrv\config\applicationHost.config");
            _doc = XDocument.Load(_file);
            Sites = new SiteCollection(_doc.Root.Element("system.applicationHost").Element("sites"));
        }

        public SiteCollection Sites { get; }

        public void CommitChanges()
        {
            _doc.Save(_file);
        }

        public void Dispose()
        {
        }
    }

    public sealed class SiteCollection : IEnumerable<Site>
    {
        readonly XElement _sites;

        internal SiteCollection(XElement sites)
        {
            _sites = sites;
        }

        /// <summary>
        /// The site of that name, or null when there is none.
        /// </summary>
        public Site this[string name] => this.FirstOrDefault(s => s.Name == name);

        public void Remove(Site site)
        {
            site.Element.Remove();
        }

        public IEnumerator<Site> GetEnumerator() => _sites.Elements("site").Select(e => new Site(e)).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// One element of the file, as each of IIS's configuration elements is.
    /// </summary>
    public abstract class ConfigurationElement
    {
        internal readonly XElement Element;

        internal ConfigurationElement(XElement element)
        {
            Element = element;
        }

        internal string Attr(string name) => (string)Element.Attribute(name);
    }

    public sealed class Site : ConfigurationElement
    {
        internal Site(XElement element) : base(element) { }

        public string Name => Attr("name");

        // IIS starts a site unless serverAutoStart says false.
        public ObjectState State => (bool?)Element.Attribute("serverAutoStart") == false ? ObjectState.Stopped : ObjectState.Started;

        public IList<Application> Applications => Element.Elements("application").Select(e => new Application(e)).ToList();

        public IEnumerable<Binding> Bindings => Element.Elements("bindings").Elements("binding").Select(e => new Binding(e));
    }

    public sealed class Application : ConfigurationElement
    {
        internal Application(XElement element) : base(element) { }

        public string Path => Attr("path");

        public string ApplicationPoolName => Attr("applicationPool");

        public IEnumerable<VirtualDirectory> VirtualDirectories => Element.Elements("virtualDirectory").Select(e => new VirtualDirectory(e));
    }

    public sealed class VirtualDirectory : ConfigurationElement
    {
        internal VirtualDirectory(XElement element) : base(element) { }

        public string Path => Attr("path");

        public string PhysicalPath => Attr("physicalPath");
    }

    public sealed class Binding : ConfigurationElement
    {
        internal Binding(XElement element) : base(element) { }

        public string BindingInformation => Attr("bindingInformation");
    }
}
