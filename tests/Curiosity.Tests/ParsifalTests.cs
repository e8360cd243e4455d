/*
 * Tests Parsifal's wrapper discovery on small pages. The best wrapper, taken as the first one
 * returned, must have the expected pivot and slot paths, and extracting with it from the
 * discovered snapshot must give the expected rows. Other tests check that a page with no repeated
 * structure gives no wrapper, and how XPath equality follows the path text.
 */
using System.Linq;
using com.ixteRio.parsifal.facade;
using com.ixteRio.parsifal.wrapper;
using com.ixteRio.utils.xpath;
using com.ixteRio.utils.xpath.impl;
using Xunit;

namespace com.ixteRio.tests
{
    public class ParsifalTests
    {
        Pages pages = new Pages();

        [Fact]
        public void BestWrapperOfAListExtractsItsThreeItems()
        {
            DiscoveredWrappers found = ParsifalFacade.discoverWrappers(pages.write("list.html", Pages.LIST));
            // The first wrapper is taken as the best one; the test expects it to pivot on the
            // repeated li.
            IWrapper best = found.wrappers[0];
            Assert.Equal("/html/body/ul/li", best.pivot);
            // Slot paths are relative to the pivot. Pattern steps are written without an index.
            Assert.Equal(new[] { "/a", "/a/@href" }, best.slots.Select(s => s.xpath.ToString()));
            Assert.Same(best, ParsifalFacade.retrieveWrappers(best.id));
            ExtractionResult result = ParsifalFacade.extract(best.id, found.snapshot.id);
            // Each row holds the slot values in slot order.
            Assert.Equal(new[] { "One|a.html", "Two|b.html", "Three|c.html" }, result.templates.Select(r => string.Join("|", r)));
            Assert.Equal(6, result.relevanceIndex);
        }

        [Fact]
        public void TableRowsArePositionedCells()
        {
            string table = "<table><tr><td>1</td><td><img src='x.png'/>x</td></tr><tr><td>2</td><td>y</td></tr></table>";
            DiscoveredWrappers found = ParsifalFacade.discoverWrappers(pages.write("table.html", table));
            IWrapper best = found.wrappers[0];
            Assert.Equal("/html/body/table/tr", best.pivot);
            // The two cells of a row share a name, so they become positioned steps td[1] and
            // td[2]. The img sits in the second cell.
            Assert.Equal(new[] { "/td[1]", "/td[2]", "/td[2]/img/@src" }, best.slots.Select(s => s.xpath.getXPath()));
            var rows = ParsifalFacade.extract(best.id, found.snapshot.id).templates;
            // The second row has no img, so its third value is empty.
            Assert.Equal(new[] { "1|x|x.png", "2|y|" }, rows.Select(r => string.Join("|", r)));
        }

        [Fact]
        public void NothingRepeatedGivesNoWrapper()
        {
            // A page with no repeated structure gives an empty wrapper list, not an exception.
            Assert.Empty(ParsifalFacade.discoverWrappers(pages.write("single.html", "<p>alone</p><div><p>too</p></div>")).wrappers);
        }

        [Fact]
        public void PathsAreEqualByStepsAndPositions()
        {
            XPath items = new XPath(new IXPathNode[] { new XPathNode("ul"), new XPathNode("li") });
            Assert.Equal("/ul/li", items.ToString());
            // append copies the step list, so items stays "/ul/li" for the assertions below.
            Assert.Equal("/ul/li/td[2]", items.append(new XPathNode("td", 2)).getXPath());
            // Equality compares getXPath text. Index 0 makes a pattern step, written "/ul" just
            // like the one-argument step.
            Assert.Equal(items, new XPath(new IXPathNode[] { new XPathNode("ul", 0), new XPathNode("li") }));
            Assert.NotEqual(items.append(new XPathNode("td", 1)), items.append(new XPathNode("td", 2)));
            // "/ul/li/td[1]" and "/ul/li/td" differ as text, so a positioned step never equals a
            // pattern step.
            Assert.NotEqual(items.append(new XPathNode("td", 1)), items.append(new XPathNode("td")));
            Assert.Equal(new XPathNode("td"), new XPathNode("td", 0));
            Assert.NotEqual(new XPathNode("td", 1), new XPathNode("td", 2));
        }
    }
}
