/*
 * Tests two rules of ObbeRio.Common. The first checks that Comm.GetVerToNum ranks versions by the
 * numbers in their parts and gives 0 for a version with only two parts. The second checks three
 * things about UnZipClass.UnZip: it writes entries under the target folder, it throws
 * InvalidDataException for an entry that climbs out of that folder, and it keeps unpacking after
 * empty entries.
 */
using ICSharpCode.SharpZipLib.Zip;
using ObbeRio.Common;
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using Xunit;

namespace ObbeRio.Tests
{
    public class RuleTests
    {
        [Fact]
        public void NewerVersionIsLargerAndShortVersionIsZero()
        {
            Assert.True(Comm.GetVerToNum("Ver1.0.10") > Comm.GetVerToNum("Ver1.0.9"));
            // A higher middle part outweighs any last part; here 2 beats 1 even though 99 is left
            // over.
            Assert.True(Comm.GetVerToNum("Ver1.2.0") > Comm.GetVerToNum("Ver1.1.99"));
            Assert.True(Comm.GetVerToNum("Ver10.0.0") > Comm.GetVerToNum("Ver1.0.1"));
            Assert.Equal(0, Comm.GetVerToNum("Ver1.0"));
        }

        [Fact]
        public void UnZipKeepsEntriesInsideTheTargetFolderAndGoesOnPastEmptyFiles()
        {
            // The GUID-named folder is used only by this run.
            string dir = Path.Combine(Path.GetTempPath(), "obberio-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                BackgroundWorker worker = new BackgroundWorker { WorkerReportsProgress = true };
                string target = Path.Combine(dir, "out") + Path.DirectorySeparatorChar;

                // Zip stores each entry's name as its content, so the text read back checks both
                // where the file went and what was written.
                new UnZipClass().UnZip(Zip(dir, "good.zip", "sub/dir/a.txt"), target, worker, null);
                Assert.Equal("sub/dir/a.txt", File.ReadAllText(Path.Combine(dir, "out", "sub", "dir", "a.txt")));

                // Under target dir/out/, the name ../evil.txt resolves to dir/evil.txt, one level
                // up. So the call must throw and leave that file unwritten.
                Assert.Throws<InvalidDataException>(() => new UnZipClass().UnZip(Zip(dir, "bad.zip", "../evil.txt"), target, worker, null));
                Assert.False(File.Exists(Path.Combine(dir, "evil.txt")));

                // entries after an empty file, stored or deflated, are unpacked too
                string empties = Path.Combine(dir, "empties.zip");
                using (ZipOutputStream zip = new ZipOutputStream(File.Create(empties)))
                {
                    zip.PutNextEntry(new ZipEntry("stored.txt") { CompressionMethod = CompressionMethod.Stored, Size = 0, Crc = 0 });
                    // Opening this entry with no bytes written closes stored.txt as empty. Opening
                    // the next entry closes deflated.txt as an empty deflated entry.
                    zip.PutNextEntry(new ZipEntry("deflated.txt"));
                    zip.PutNextEntry(new ZipEntry("last.txt"));
                    // Only last.txt gets data: byte 65, which reads back as "A".
                    zip.Write(new byte[] { 65 }, 0, 1);
                }
                new UnZipClass().UnZip(empties, target, worker, null);
                Assert.Equal("", File.ReadAllText(Path.Combine(dir, "out", "deflated.txt")));
                Assert.Equal("A", File.ReadAllText(Path.Combine(dir, "out", "last.txt")));
            }
            finally
            {
                // Because this is in finally, the folder is deleted even when an assertion fails.
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Writes a zip holding one entry, whose content is the entry's own name in UTF-8, and
        /// returns the zip's path.
        /// </summary>
        private static string Zip(string dir, string zipName, string entryName)
        {
            string zipFile = Path.Combine(dir, zipName);
            using (ZipOutputStream zip = new ZipOutputStream(File.Create(zipFile)))
            {
                byte[] data = Encoding.UTF8.GetBytes(entryName);
                zip.PutNextEntry(new ZipEntry(entryName));
                zip.Write(data, 0, data.Length);
            }
            return zipFile;
        }
    }
}
