using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Common
{
    public class InputXmlMgr
    {
        private readonly string _fileName;

        /// <summary>
        /// fileName is the model input file to read. The program passes "" as outputFileName and
        /// null as regionNames; neither is used.
        /// </summary>
        public InputXmlMgr(string fileName, string outputFileName, IEnumerable<string> regionNames)
        {
            _fileName = fileName;
        }

        /// <summary>
        /// An XPath relative to a location-info element. With null it selects every technology
        /// child, whatever its kind (technology, intermittent-technology, tran-technology ...);
        /// with a name, only the one whose name attribute is that name.
        /// </summary>
        public static string GetTechXPath(string name)
        {
            string xpath = "*[contains(local-name(), 'technology')";
            return name == null ? xpath + "]" : xpath + $" and @name='{name}']";
        }

        /// <summary>
        /// Reads the file and returns its root, in which sibling elements with the same name and
        /// the same attributes are merged into the first of them, at every depth.
        /// </summary>
        public XElement Consolidate()
        {
            XElement root = XElement.Load(_fileName);
            Merge(root);
            return root;
        }

        private static void Merge(XElement parent)
        {
            var firsts = new Dictionary<string, XElement>();
            foreach (XElement child in parent.Elements().ToList())
            {
                string key = child.Name + string.Concat(child.Attributes()
                    .OrderBy(x => x.Name.ToString())
                    .Select(x => "\0" + x.Name + "\0" + x.Value));
                if (!firsts.TryGetValue(key, out XElement first))
                {
                    firsts.Add(key, child);
                    continue;
                }
                // The model reads the component files in order and a later value replaces an
                // earlier one, so where both hold only text the later text stands.
                if (first.HasElements || child.HasElements)
                {
                    first.Add(child.Elements());
                }
                else
                {
                    first.Value = child.Value;
                }
                child.Remove();
            }
            foreach (XElement child in parent.Elements())
            {
                Merge(child);
            }
        }
    }
}
