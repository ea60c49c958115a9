using System;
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
    public class StringExtensionsTests
    {
        static readonly string S = Path.DirectorySeparatorChar.ToString();

        [Fact]
        public void SeparatorHelpersAddOnceAndStripAll()
        {
            Assert.Equal("dir" + S, "dir".MakeEndWithSeparator());
            Assert.Equal("dir" + S, ("dir" + S).MakeEndWithSeparator(true));
            Assert.Equal("dir", ("dir" + S + S).MakeEndWithSeparator(false));
            Assert.Equal("a/b", "/a/b".MakeStartWithWebSeparator(false));
            Assert.Equal("/a/b", "a/b".MakeStartWithWebSeparator());
            Assert.Equal("a/b/", "a/b/".MakeEndWithWebSeparator());
            Assert.Equal("dir", "\"dir\"".MakeEndWith("\"", false).MakeStartWith("\"", false));
        }

        [Fact]
        public void EqualStringsIsOrdinalAndTreatsNullAsEmpty()
        {
            Assert.True(((string)null).EqualStrings(""));
            Assert.False("Secret".EqualStrings("secret"));
        }

        [Fact]
        public void EqualCredentialsComparesUserAndPasswordOnly()
        {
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
        static readonly string S = Path.DirectorySeparatorChar.ToString();

        [Fact]
        public void RelativePathsForSameSubAndSiblingFolders()
        {
            var same = new scDependency("/d/lib", "/d/lib/part.scdoc");
            Assert.Equal("", same.RelativeTargetPath);
            Assert.True(same.IsInSubFolder);
            Assert.Equal("part.scdoc", same.FileName);

            var sub = new scDependency("C:\\d\\lib", "C:\\d\\lib\\Sub\\part.scdoc");
            Assert.Equal("Sub" + S, sub.RelativeTargetPath);
            Assert.Equal("Sub/", sub.RelativeTargetWebPath);
            Assert.True(sub.IsInSubFolder);

            var sibling = new scDependency("/Docs/asm/", "/Docs/common/nut.scdoc");
            Assert.Equal("../common/", sibling.RelativeTargetWebPath);
            Assert.False(sibling.IsInSubFolder);
        }

        [Fact]
        public void ComobinePathResolvesParentFolders()
        {
            Assert.Equal(S + "d" + S + "common" + S, scDependency.ComobinePath(S + "d" + S + "asm" + S, ".." + S + "common" + S));
        }
    }

    public class scFileLinkTests
    {
        [Fact]
        public void SplitsADocumentUrl()
        {
            var link = new scFileLink("http://127.0.0.1:8642/Docs/My%20Folder/asm.scdoc");
            Assert.Equal("http://127.0.0.1:8642", link.ServerName);
            Assert.Equal("Docs", link.LibraryName);
            Assert.Equal("My Folder" + Path.DirectorySeparatorChar, link.LocalPath);
            Assert.Equal("asm.scdoc", link.FileName);
            Assert.Equal("http://127.0.0.1:8642/Docs/My%20Folder/", link.DirectoryPath);
            Assert.Equal("", new scFileLink("http://srv/Docs/a.scdoc").LocalPath);
        }
    }

    public class scSpaceClaimDocumentTests
    {
        [Fact]
        public void ReadsTheReferencesOfADocumentFile()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".scdoc");
            using (var package = Package.Open(path, FileMode.Create))
            {
                package.CreateRelationship(new Uri("parts/bolt.scdoc", UriKind.Relative), TargetMode.External, scSpaceClaimDocument.DEPENDENCY_RELATIONSHIP_TYPE);
                package.CreateRelationship(new Uri("../common/nut.scdoc", UriKind.Relative), TargetMode.External, scSpaceClaimDocument.DEPENDENCY_RELATIONSHIP_TYPE);
            }
            var deps = new scSpaceClaimDocument(path, false).Dependencies;
            Assert.Equal(new[] { "parts/bolt.scdoc", "../common/nut.scdoc" }, deps.Select(d => d.RelativeTargetWebPath + d.FileName));
            Assert.Equal(new[] { true, false }, deps.Select(d => d.IsInSubFolder));
            using (var stream = File.OpenRead(path))
                Assert.Equal(2, new scSpaceClaimDocument(stream, false).Dependencies.Length);
            File.Delete(path);
        }

        [Fact]
        public void AFileThatIsNoDocumentIsAFormatError()
        {
            var path = Path.GetTempFileName();
            File.WriteAllText(path, "not a package");
            Assert.ThrowsAny<Exception>(() => new scSpaceClaimDocument(path, false));
            File.Delete(path);
        }

        [Fact]
        public void CustomPropertyXml()
        {
            var p = new scCustomProperty("Weight", 2.5);
            Assert.Equal("numberProperty", p.XmlElement.Name.LocalName);
            Assert.Equal("Weight", p.Name);
            p.Bool = true;
            Assert.Equal("true", p.XmlElement.Elements().Single().Value);
            var wrapped = new scCustomProperty(new scCustomProperty("Done", false).XmlElement);
            Assert.True(wrapped.IsBool);
            Assert.False(wrapped.Bool);
        }
    }

    public class FileClientAndLogTests
    {
        [Fact]
        public void SaveFileCreatesFoldersAndReplacesTheFile()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var path = Path.Combine(dir, "sub", "f.bin");
            var client = new FileClient();
            client.SaveFile(new MemoryStream(new byte[] { 1, 2, 3 }), path);
            client.SaveFile(new MemoryStream(new byte[] { 4 }), path);
            Assert.Equal(new byte[] { 4 }, File.ReadAllBytes(path));
            Directory.Delete(dir, true);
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
            Log.WriteLog(marker + "\r\nsecond\rthird");
            var text = File.ReadAllText(log);
            var start = text.IndexOf("SharePoint for SpaceClaim: " + marker, StringComparison.Ordinal);
            Assert.True(start >= 0);
            Assert.StartsWith("SharePoint for SpaceClaim: " + marker + "\nSharePoint for SpaceClaim: second\nSharePoint for SpaceClaim: third\n", text.Substring(start));
        }
    }
}
