using System;
using DLReader.Configuration;
using Microsoft.Win32;
using Xunit;

namespace DLReader.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void ParametersRoundTripThroughTheRegistryAndAreRemovedTogether()
        {
            string keyPath = @"SOFTWARE\DLReaderTests\" + Guid.NewGuid().ToString("N");
            using (var config = new RegistryConfiguration(Registry.CurrentUser, keyPath))
            {
                config.SetParameter("Margin", 25);
                config.SetParameter("BookStoreUrl", "http://127.0.0.1/opac");
                Assert.Equal(25, config.GetParameter("Margin", 10));
                Assert.Equal("http://127.0.0.1/opac", config.GetParameter("BookStoreUrl", "none"));
                Assert.Equal(7, config.GetParameter("Missing", 7));
                // A value of another type falls back to the default.
                Assert.Equal(3, config.GetParameter("BookStoreUrl", 3));

                config.RemoveAllParameters();
                Assert.Equal(10, config.GetParameter("Margin", 10));
            }
            Assert.Null(Registry.CurrentUser.OpenSubKey(keyPath));
        }
    }
}
