/*
 * Checks that the file iterator filters by extension and orders names ordinally.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Common.Tests
{
    public class StandardUtilTests
    {
        [Fact]
        public void FileIterator_YieldsFilesWithTheExtensionInOrdinalOrder()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            try
            {
                // The files are written out of order so the sort decides the result.
                foreach (string name in new[] { "b.xml", "c.csv", "Z.xml", "a.xml" })
                {
                    File.WriteAllText(Path.Combine(folder, name), "");
                }

                // Ordinal order puts uppercase Z before lowercase a, and c.csv is left out for its
                // extension.
                Assert.Equal(new[] { "Z.xml", "a.xml", "b.xml" },
                    StandardUtil.FileIterator(folder, ".xml").Select(Path.GetFileName));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
