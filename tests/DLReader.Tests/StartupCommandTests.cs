using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using DLReader.Presentation;
using DLReader.Presentation.Interfaces;
using DLReader.Presentation.Startup;
using DLReader.Presentation.Startup.Commands;
using Xunit;

namespace DLReader.Tests
{
    // StartupCommandHandler itself names each user by the Windows SID, which Mono doesn't give;
    // the commands it builds and replays run here.
    public class StartupCommandTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "dlreader-startup-" + Guid.NewGuid().ToString("N"));

        private string Dir(string name)
        {
            string path = Path.Combine(root, name);
            Directory.CreateDirectory(path);
            return path;
        }

        public void Dispose()
        {
            if (Directory.Exists(root))
                Directory.Delete(root, true);
        }

        [Fact]
        public void TheProgramStartsAsA32BitProcessForTheInProcessEngine()
        {
            // Mono reads the 32-bit preference as Required32Bit.
            typeof(DLReaderApplication).Assembly.ManifestModule.GetPEKind(out var kind, out _);
            Assert.NotEqual(0, (int)(kind & (PortableExecutableKinds.Preferred32Bit | PortableExecutableKinds.Required32Bit)));
        }

        [Fact]
        public void FillLibraryCopiesTheDefaultLibraryIntoTheUsersAndReportsEachBookUnopened()
        {
            string defaults = Dir("default"), user = Dir("user");
            File.WriteAllText(Path.Combine(defaults, "a.epub"), "a");
            File.WriteAllText(Path.Combine(user, "a.epub"), "old");

            var added = new List<BookEventArgs>();
            var command = new FillLibraryCommand(defaults, user);
            command.BookAdded += (s, e) => added.Add(e);
            command.Execute();

            Assert.Equal("a", File.ReadAllText(Path.Combine(user, "a.epub")));
            Assert.Equal(Path.Combine(user, "a.epub"), Assert.Single(added).BookPath);
            Assert.False(added[0].ShouldOpen);
        }

        [Fact]
        public void ReadConfigTakesTheStoreUrlOnlyFromASettingsFile()
        {
            string file = Path.Combine(Dir("cfg"), "Config.xml");
            var config = new FakeConfiguration { BookStoreUrl = "unchanged" };

            File.WriteAllText(file, "<Other><BookStoreUrl>http://127.0.0.1/x</BookStoreUrl></Other>");
            new ReadConfigCommand(file, config).Execute();
            Assert.Equal("unchanged", config.BookStoreUrl);

            File.WriteAllText(file, "<Settings><BookStoreUrl>http://127.0.0.1/opac</BookStoreUrl></Settings>");
            new ReadConfigCommand(file, config).Execute();
            Assert.Equal("http://127.0.0.1/opac", config.BookStoreUrl);
        }

        private class FakeConfiguration : IAppConfiguration
        {
            public int BackgroundColor { get; set; }
            public int HighlightColor { get; set; }
            public BookSortProperty BookSortProperty { get; set; }
            public LibraryViewType LibraryViewType { get; set; }
            public FitTypes BookFitType { get; set; }
            public double BookFontSize { get; set; }
            public int Margin { get; set; }
            public bool ShowLibraryPane { get; set; }
            public string BookStoreUrl { get; set; }
            public DateTime LastSyncDate { get; set; }
            public string MaxLogSeverity { get; set; }
            public bool EulaAccepted { get; set; }
            public bool UseSingleVendor { get { return false; } }
        }
    }
}
