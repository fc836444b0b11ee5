/*
 * Loads a Settings XML file and copies its book store URL into the application configuration. Any
 * exception during the read is swallowed, so a missing or unreadable file leaves the configuration
 * unchanged.
 */
using System;
using System.Xml.Serialization;
using DLReader.Presentation.Interfaces;

namespace DLReader.Presentation.Startup.Commands
{
    internal class ReadConfigCommand : StartupCommand
    {
        public ReadConfigCommand(string configFilePath, IAppConfiguration appConfig)
            : base(StartupAction.ReadConfig, StartupCommandType.Installation)
        {
            this.configFilePath = configFilePath;
            this.appConfig = appConfig;
        }

        public override void Execute()
        {
            try
            {
                XmlSerializer ser = new XmlSerializer(typeof(SettingsModel));
                using( var _in = new System.Xml.XmlTextReader( configFilePath ) )
                {
                    // With no resolver, external DTDs or entities named in the file are not
                    // fetched.
                    _in.XmlResolver = null;
                    // When the root element does not match the Settings type, nothing is
                    // deserialized and the configuration is not touched.
                    if( ser.CanDeserialize( _in ) )
                    {
                        settings = (SettingsModel)ser.Deserialize( _in );
                        SetConfiguration( settings );
                    }
                }
            }
            catch( Exception )
            {
            }
        }

        private void SetConfiguration(SettingsModel settings)
        {
            appConfig.BookStoreUrl = settings.BookStoreUrl;
        }


        private readonly string configFilePath;
        private IAppConfiguration appConfig;
        /// <summary>
        /// Holds the last deserialized settings, and is assigned only when deserialization
        /// succeeds.
        /// </summary>
        private SettingsModel settings;
    }
}
