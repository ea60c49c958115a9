/*
 * Unit tests for the Utils library: credential comparison and the credential prompt, path
 * arithmetic of document references, reading references and custom properties from document
 * packages, string marshaling, file saving and the log file. The document tests build real
 * packages in the temporary folder with System.IO.Packaging and read them back through both the
 * path and the stream constructors. The culture and log tests change process-wide state, the
 * current culture and a log file shared by every run, and either restore it or find their own
 * entry by a unique marker.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Net;
using System.Text;
using Utils;
using Utils.SpaceClaimDocument;
using Xunit;

namespace Tests.Utils
{
    public class CredentialTests
    {
        [Fact]
        public void EqualCredentialsComparesUserAndPasswordOnly()
        {
            // Different domains still compare equal, a password differing only in case does not,
            // and a null second credential gives false.
            Assert.True(Credential.EqualCredentials(new NetworkCredential("u", "p", "d1"), new NetworkCredential("u", "p", "d2")));
            Assert.False(Credential.EqualCredentials(new NetworkCredential("u", "p"), new NetworkCredential("u", "P")));
            Assert.False(Credential.EqualCredentials(new NetworkCredential("u", "p"), null));
        }

        [Fact]
        public void CredentialPromptCancelledByTheUserThrows()
        {
            Assert.Throws<UserCanceledException>(() => Credential.GetCredentialsFromUser("SharePoint"));
        }
    }

    public class scDependencyTests
    {
        /// <summary>
        /// RelativeTargetPath uses the platform separator while RelativeTargetWebPath always uses
        /// '/', so expected values are built with S.
        /// </summary>
        static readonly string S = Path.DirectorySeparatorChar.ToString();

        [Fact]
        public void RelativePathsForSameSubAndSiblingFolders()
        {
            // A target directly in the base folder gives an empty relative path, still counts as
            // in a subfolder, and FileName is the last segment.
            var same = new scDependency("/d/lib", "/d/lib/part.scdoc");
            Assert.Equal("", same.RelativeTargetPath);
            Assert.True(same.IsInSubFolder);
            Assert.Equal("part.scdoc", same.FileName);

            var sub = new scDependency("C:\\d\\lib", "C:\\d\\lib\\Sub\\part.scdoc");
            Assert.Equal("Sub" + S, sub.RelativeTargetPath);
            Assert.Equal("Sub/", sub.RelativeTargetWebPath);
            Assert.True(sub.IsInSubFolder);

            // The base ends with a slash; the target sits in a sibling folder, so one step up
            // gives "../common/" and it is not in a subfolder.
            var sibling = new scDependency("/Docs/asm/", "/Docs/common/nut.scdoc");
            Assert.Equal("../common/", sibling.RelativeTargetWebPath);
            Assert.False(sibling.IsInSubFolder);
        }

        [Fact]
        public void CombinePathResolvesParentFolders()
        {
            // Worked example: base /d/asm/ combined with ../common/ drops asm and yields
            // /d/common/.
            Assert.Equal(S + "d" + S + "common" + S, scDependency.CombinePath(S + "d" + S + "asm" + S, ".." + S + "common" + S));
        }
    }

    public class scSpaceClaimDocumentTests
    {
        [Fact]
        public void ReadsTheReferencesOfADocumentFile()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".scdoc");
            // The package holds no parts, only two external relationships of the dependency type,
            // which is all the reader needs.
            using (var package = Package.Open(path, FileMode.Create))
            {
                package.CreateRelationship(new Uri("parts/bolt.scdoc", UriKind.Relative), TargetMode.External, scSpaceClaimDocument.DEPENDENCY_RELATIONSHIP_TYPE);
                package.CreateRelationship(new Uri("../common/nut.scdoc", UriKind.Relative), TargetMode.External, scSpaceClaimDocument.DEPENDENCY_RELATIONSHIP_TYPE);
            }
            var deps = new scSpaceClaimDocument(path, false).Dependencies;
            // Order follows the relationships as created, and web path plus file name rebuilds
            // each target.
            Assert.Equal(new[] { "parts/bolt.scdoc", "../common/nut.scdoc" }, deps.Select(d => d.RelativeTargetWebPath + d.FileName));
            Assert.Equal(new[] { true, false }, deps.Select(d => d.IsInSubFolder));
            using (var stream = File.OpenRead(path))
                Assert.Equal(2, new scSpaceClaimDocument(stream, false).Dependencies.Length);
            File.Delete(path);
        }

        [Fact]
        public void ANumberPropertyReadsTheSameOnAnyCulture()
        {
            var previous = CultureInfo.CurrentCulture;
            try
            {
                // Written under German culture, where the decimal separator is a comma, and read
                // under US culture; getting 1.5 back shows the stored text does not follow the
                // current culture.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                var written = new scCustomProperty("Mass", 1.5);
                CultureInfo.CurrentCulture = new CultureInfo("en-US");
                Assert.Equal(1.5, new scCustomProperty(written.XmlElement).Number);
            }
            finally
            {
                CultureInfo.CurrentCulture = previous;
            }
        }

        [Fact]
        public void AFileThatIsNoDocumentIsAFormatError()
        {
            var path = Path.GetTempFileName();
            // Plain text is not a ZIP package, so opening it must fail; ThrowsAny leaves the exact
            // exception type open.
            File.WriteAllText(path, "not a package");
            Assert.ThrowsAny<Exception>(() => new scSpaceClaimDocument(path, false));
            File.Delete(path);
        }
    }

    public class FileClientAndLogTests
    {
        [Fact]
        public void AStringPackedAtA64BitAddressReadsBack()
        {
            var packed = Interop.PackString("scdoc");
            Assert.Equal("scdoc", Interop.ExtractString(packed));
            // The test frees the pointer with Marshal.FreeHGlobal, so PackString is expected to
            // allocate from the global heap.
            System.Runtime.InteropServices.Marshal.FreeHGlobal(packed);
        }

        [Fact]
        public void SaveFileToAnImpossiblePathThrowsCantSave()
        {
            Assert.Throws<CantSaveFileExeption>(() => new FileClient().SaveFile(new MemoryStream(), "/proc/none/f.bin"));
        }

        [Fact]
        public void WriteLogPrefixesEachLine()
        {
            var log = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SpaceClaim_SharePoint_Integration.txt");
            var marker = Guid.NewGuid().ToString();
            // The message mixes CRLF and a bare CR; the expected text shows each break becoming
            // one '\n' with the prefix repeated on every line.
            Log.WriteLog(marker + "\r\nsecond\rthird");
            var text = File.ReadAllText(log);
            var start = text.IndexOf("SharePoint for SpaceClaim: " + marker, StringComparison.Ordinal);
            Assert.True(start >= 0);
            Assert.StartsWith("SharePoint for SpaceClaim: " + marker + "\nSharePoint for SpaceClaim: second\nSharePoint for SpaceClaim: third\n", text.Substring(start));
        }
    }
}
