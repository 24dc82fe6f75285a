/*
 * Checks how the model input reader merges repeated XML siblings and how its technology XPath
 * selects elements, feeding each case's XML through a temporary file.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Xunit;

namespace Common.Tests
{
    public class InputXmlMgrTests
    {
        private static XElement Consolidate(string xml)
        {
            // The reader only loads from a path, so each case writes its XML to a temporary file
            // first.
            string file = Path.GetTempFileName();
            File.WriteAllText(file, xml);
            try
            {
                return new InputXmlMgr(file, "", null).Consolidate();
            }
            finally
            {
                // Runs whether loading succeeds or throws, so no temporary file is left behind.
                File.Delete(file);
            }
        }

        [Fact]
        public void Consolidate_MergesSameNameAndAttributesAtEveryDepth()
        {
            // The second electricity sector merges into the first; its coal subsector then merges
            // with the first coal one depth down, and the two text-only share-weight elements
            // leave the later value 0.
            XElement root = Consolidate(@"<scenario><world><region name='USA'>
                <supplysector name='electricity'><subsector name='coal'><share-weight>1</share-weight></subsector></supplysector>
                <supplysector name='refining'/>
                <supplysector name='electricity'><subsector name='gas'/><subsector name='coal'><share-weight>0</share-weight></subsector></supplysector>
                </region></world></scenario>");

            XElement region = root.Element("world").Element("region");
            Assert.Equal(new[] { "electricity", "refining" }, region.Elements().Select(x => (string)x.Attribute("name")));
            XElement electricity = region.Elements().First();
            Assert.Equal(new[] { "coal", "gas" }, electricity.Elements().Select(x => (string)x.Attribute("name")));
            // The later file's text stands.
            Assert.Equal("0", electricity.Elements().First().Elements("share-weight").Single().Value);
        }

        [Fact]
        public void Consolidate_KeepsSiblingsWithDifferentAttributesApart()
        {
            // The fillout attribute gives a distinct key, so only the last 2020 period, with no
            // extra attribute, joins the first; the root itself is never compared.
            XElement root = Consolidate(@"<region name='USA'>
                <period year='2020'><a/></period>
                <period year='2025'><b/></period>
                <period year='2020' fillout='1'><c/></period>
                <period year='2020'><d/></period>
                </region>");

            Assert.Equal(new[] { "2020:a,d", "2025:b", "2020:c" },
                root.Elements().Select(x => x.Attribute("year").Value + ":" + string.Join(",", x.Elements().Select(y => y.Name))));
        }

        [Fact]
        public void GetTechXPath_SelectsEveryKindOfTechnologyOrOneByName()
        {
            // The keyword element has a name attribute but no technology in its element name, so
            // neither query selects it.
            XElement location = XElement.Parse(@"<location-info sector-name='electricity' subsector-name='wind'>
                <technology name='a'/><intermittent-technology name='b'/><tran-technology name='c'/><keyword name='a'/>
                </location-info>");

            Assert.Equal(new[] { "a", "b", "c" },
                location.XPathSelectElements(InputXmlMgr.GetTechXPath(null)).Select(x => x.Attribute("name").Value));
            Assert.Equal("intermittent-technology", location.XPathSelectElements(InputXmlMgr.GetTechXPath("b")).Single().Name.LocalName);
        }
    }
}
