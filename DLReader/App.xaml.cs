using System;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security.Principal;
using DLReader.Common;
using DLReader.Configuration;
using DLReader.Controls;
using DLReader.Presentation;
using DLReader.Presentation.Associations;
using DLReader.Logic;
using DLReader.Properties;
using System.Xml.XPath;
using System.Drawing;
using System.Collections.Generic;
using System.Diagnostics;
using DLReader.Views;


using Microsoft.Win32;
using System.Net;
using System.Runtime.InteropServices;


using Newtonsoft.Json;
using DLReader.Resources;
using DLReader.Localization;

namespace DLReader
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
        private const int PORT = 14513;
        private const string REMOTE_OBJECT_URI = "startupNotification";

        [System.Flags]
        public enum EXECUTION_STATE : uint
        {
            ES_AWAYMODE_REQUIRED = 0x00000040,
            ES_CONTINUOUS = 0x80000000,
            ES_DISPLAY_REQUIRED = 0x00000002,
            ES_SYSTEM_REQUIRED = 0x00000001
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern EXECUTION_STATE SetThreadExecutionState(EXECUTION_STATE esFlags);

        public const string userRoot = "HKEY_CURRENT_USER\\SOFTWARE";

        public static int[] seccionWeb = new int[] { 1, 2, 6, 3, 0, 0 };

        private static string SERVER_NAME = "Galvovio " + DLReader.Properties.Resources.nombreApp;

        private static readonly Dictionary<StartupFailure, string> startupErrors = new Dictionary<StartupFailure, string>
        {
            { StartupFailure.ComClassVersionWrong, "com_class_wrong_version" },
            { StartupFailure.ComModuleAbsent, "com_module_absent" },
            { StartupFailure.ComNotRegistered, "com_not_registered" },
            { StartupFailure.EngineInitFailed, "engine_init_failed" }
        };

        public static readonly string[] SupportedFileTypes = { "pdf", "epub", "acsm" };

        public static readonly string[] FileTypesToRegister = { "acsm" };
        
		private Mutex mutex; //< Mechanism to check that only one instance of the app is being launched

        DLReaderApplication app; // La instancia de la vista aplicación

        private AppConfiguration configuration;

        //Interfaz para las actividades del programa main

        public enum Menu
        {
            catalogo,
            prestamos,
            historial,
            reservas,
            descargas,
            cuenta
        }

        public static bool activada = false;

        private static String subkey = DLReader.Properties.Resources.nombreApp;

        public static string keyName = App.userRoot + "\\" + subkey;

        public static string claveWin = "Software\\Adobe\\Adept\\Activation";

        public static string claveApp = "Software\\Adobe\\Adept\\Activation" + DLReader.Properties.Resources.nombreApp;

        public static string claveOriginal = "Software\\Adobe\\Adept\\ActivationOrig";

        public static string claveAux = "Software\\Adobe\\Adept\\ActivationAux";

        public static string subclaveUsuario = "\\Adobe\\Adept\\Activation\\0001\\0005";

        public static CookieCollection galleta;

        public static string puntoEntrada = "";

        public static string estadoNav = "";

        public static string cliente = Recursos.cliente;

        public static string abrirLibro = null;

        public static LibraryPresenter presenter;

        public static bool primeraVez = false;
        
        public static bool enActivacion = false;

        public static bool irAdescargas = false;

        public static bool primeraApertura = true;

        public static System.Windows.Forms.WebBrowser navegador;

        public static System.Windows.Controls.Button autorizar;

        public static System.Windows.Controls.TextBlock nombreLibro;

        public static System.Windows.Controls.TextBlock cuentaLibro;

        ActivationManager activationManager = null;

        private class StartupNotification: MarshalByRefObject, IStartupNotification
        {
            public void ProccessAdditionalArgs(string[] args)
            {
                WaitCallback callback = param => (System.Windows.Application.Current as App).ProcessArguments(args);

                System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, callback, null);
            }
        }

        private interface IStartupNotification
        {
            void ProccessAdditionalArgs(string[] args);
        }

        private void AppStartup(object sender, StartupEventArgs e)
        {
            //Se le comunica en la ventana reiniciada que no se le muestre la ventana de sincronización

            App.primeraVez = true;

            if (IsAlreadyRunning())
            {
                SendArgs(e.Args);
                Environment.Exit(0);
                return;
            }
            else
            {
                if (e.Args != null && e.Args.Length > 0)
                {
                    abrirLibro = e.Args[0];
                }
            }


            RegisterChannel();

            FileAssociation.SupportedFileTypes = SupportedFileTypes;
            FileAssociation.FileTypesToRegister = FileTypesToRegister;


            try
            {
                Localizer.ChangeLocale(System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
                configuration = new AppConfiguration(DLReaderApplication.GetProductName());
                app = new DLReaderApplication(configuration)
                {
                    // Add application specific defaults (ex: early theme colors)
                    Defaults = new Defaults()
                };


                // Splash screen
                Splasher.SplashScreen = new DLReader.Views.SplashScreen();
                Splasher.SplashScreen.Show();
                Thread.Sleep(1500);
                Splasher.SplashScreen.Hide();



                try
                {
                    String response = DLReader.Common.Functions.DescargarJSON(Recursos.minVersion + "/WIN32/" + DLReader.Properties.Resources.appsId);
                    var result = Newtonsoft.Json.JsonConvert.DeserializeObject<List<MinVersion>>(response);
            
                    var assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version;
                    var shortVersion = new Version(assemblyVersion.Major, assemblyVersion.Minor, assemblyVersion.Build);
                    
                    if (new Version(result[0].version) > shortVersion)
                    {
                        System.Windows.MessageBox.Show(Localizer.GetTranslation("new_version"), DLReader.Properties.Resources.nombreApp, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                        Uri downloadUri;
                        if (Uri.TryCreate(result[0].download, UriKind.Absolute, out downloadUri)
                            && (downloadUri.Scheme == Uri.UriSchemeHttps || downloadUri.Scheme == Uri.UriSchemeHttp))
                        {
                            System.Diagnostics.Process.Start(downloadUri.AbsoluteUri);
                        }
                        System.Windows.Forms.Application.Exit();
                        System.Environment.Exit(0);
                    }
                }
                catch (Exception exc) {}


                System.Windows.Media.SolidColorBrush _brush = Functions.BrochaDeColorHex(DLReader.Properties.Resources.color3);
                this.Resources.Add(System.Windows.SystemColors.HighlightBrushKey, _brush);
                this.Resources.Add("SearchButtonColor", _brush);  //cambio color en BuscarDesde
                this.Resources.Add("BarFillBrush", _brush);  //cambio color en loading anim
                this.Resources.Add("ListBackground", Functions.BrochaDeColorHex(DLReader.Properties.Resources.colorLista1));
                this.Resources.Add("SelectedItemBackground", Functions.BrochaDeColorHex(DLReader.Properties.Resources.colorLista1));
                this.Resources.Add("AlternationColorSecond", (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(DLReader.Properties.Resources.colorLista2));

                

                int activada = -1;
                try
                {
                    activada = (int)Registry.GetValue(keyName, "activada", -1);
                   
                }
                catch (Exception ex)
                {
                    activada = -1;
                    Registry.SetValue(keyName, "activada", -1);
                }

 
                if (activada == 1)
                {
                    string user = (string)Registry.GetValue(keyName, "user", "");

                    string newValue = (string)Registry.GetValue(userRoot + subclaveUsuario, "value", "");

                    string method = (string)Registry.GetValue(userRoot + subclaveUsuario, "method", "");
                    RegistryKey aux = Registry.CurrentUser.OpenSubKey(claveApp);
                    if (aux != null)
                    {
                        RegistryKey aux1 = Registry.CurrentUser.OpenSubKey(claveWin);
                        try
                        {
                            Registry.CurrentUser.DeleteSubKeyTree(claveOriginal);
                        }
                        catch (Exception ex)
                        {

                        }

                        RegistryKey aux2 = Registry.CurrentUser.CreateSubKey(claveOriginal);

                        Functions.CopyTo(aux1, aux2);

                        Registry.CurrentUser.DeleteSubKeyTree(claveWin);
                        RegistryKey aux3 = Registry.CurrentUser.CreateSubKey(claveWin);

                        Functions.CopyTo(aux, aux3);

                        aux.Close();
                        aux1.Close();
                        aux2.Close();
                        aux3.Close();
                        
                        if (activationManager == null)
                            activationManager = new ActivationManager();

                        string id_recursos = (string)Registry.GetValue(keyName, "id_recursos", "");

                        

                        Functions.actualizarTokens(id_recursos, activationManager);
                    }
                    else
                    {
                        activada = -1;
                        Registry.SetValue(keyName, "activada", -1);
                    }
                }

                DLReader.Views.MainWindow view;

                if (activada == 1)
                {
                    App.activada = true;

                    view = new DLReader.Views.MainWindow(app);
                    this.MainWindow = (DLReader.Views.MainWindow)view;
                    ((DLReader.Views.MainWindow)this.MainWindow).Closed += new EventHandler(OnClosed);
                    app.View = view;

                    ProcessArguments(e.Args);
      
                    this.MainWindow.Show();
                    primeraApertura = false;
                }
                else
                {
                    if (DLReader.Common.Functions.isConnectedToNetwork)
                    {
                        RegistryKey aux1 = Registry.CurrentUser.OpenSubKey(claveWin);
                        try
                        {
                            Registry.CurrentUser.DeleteSubKeyTree(claveOriginal);
                        }
                        catch (Exception ex)
                        {

                        }

                        RegistryKey aux2 = Registry.CurrentUser.CreateSubKey(claveOriginal);

                        Functions.CopyTo(aux1, aux2);

                        aux1.Close();
                        aux2.Close();

                        DLReader.Views.Activacion al = new DLReader.Views.Activacion();

                        al.ShowDialog();

                        if (App.activada)
                        {
                            view = new DLReader.Views.MainWindow(app);
                            this.MainWindow = (DLReader.Views.MainWindow)view;
                            ((DLReader.Views.MainWindow)this.MainWindow).Closed += new EventHandler(OnClosed);
                            app.View = view;

                            ProcessArguments(e.Args);

                            this.MainWindow.Show();

                            aux1 = Registry.CurrentUser.OpenSubKey(claveWin);
                            RegistryKey aux4 = Registry.CurrentUser.CreateSubKey(claveApp);

                            Functions.CopyTo(aux1, aux4);

                            aux1.Close();
                            aux4.Close();

                            primeraApertura = false;
                            DLReader.Views.Activacion.result.Close();
                        }
                        else
                        {
                            System.Windows.Forms.Application.Exit();
                            System.Environment.Exit(0);
                        }
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show(Localizer.GetTranslation("STREAM_ERROR"), DLReader.Properties.Resources.nombreApp, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        System.Windows.Forms.Application.Exit();
                        System.Environment.Exit(0);
                    }
                }
            }
            catch (EulaDeclinedException)
            {
                this.Shutdown();
            }
            catch (StartupException ex)
            {
                string key = FailureToLocalizationKey(ex.Failure);
                string text = Localizer.GetTranslation(key);
                string caption = DLReader.Properties.Resources.nombreApp;

                System.Windows.MessageBox.Show(text, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                this.Shutdown((int)ex.Failure);
            }
        }

        private string FailureToLocalizationKey(StartupFailure failure)
        {
            string key;

            if (!startupErrors.TryGetValue(failure, out key))
            {
                key = String.Empty;
            }

            return key;
        }

        private bool IsAlreadyRunning()
        {
            bool createdNew;
            mutex = new Mutex(true, GetMutexName(), out createdNew);
            return !createdNew;
        }

        private static string GetMutexName()
        {
            string mutexName = Assembly.GetExecutingAssembly().GetType().GUID.ToString();
            string serverName = SERVER_NAME.Replace(' ', '-');

            string result = string.Format("{0}-{1}", mutexName, serverName);
            return result;
        }

        private void SendArgs(string[] args) 
        {
            string path = string.Format("ipc://{0}:{1}/{2}", GetServerNameForUser(), PORT, REMOTE_OBJECT_URI);
            IStartupNotification remoteObject = (IStartupNotification)Activator.GetObject(typeof(IStartupNotification), path);
            remoteObject.ProccessAdditionalArgs(args);
        }

        private string GetCurrentUserSid()
        {
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
            {
                return identity.User.Value;
            }
        }

        private string GetServerNameForUser()
        {
            return string.Format("{0} - {1}", SERVER_NAME, GetCurrentUserSid());
        }    

        private void RegisterChannel()
        {
            string instanceName = string.Format("{0}:{1}", GetServerNameForUser(), PORT);
            IpcChannel channel = new IpcChannel(instanceName);
            ChannelServices.RegisterChannel(channel, false);
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(StartupNotification), REMOTE_OBJECT_URI, WellKnownObjectMode.Singleton);
        }

        private void ProcessArguments(string[] arguments)
        {
            if (this.MainWindow is DLReader.Views.MainWindow)
            {
                DLReader.Views.MainWindow mv = (this.MainWindow as DLReader.Views.MainWindow);
                if (mv.IsLoaded == false || (mv.IsVisible && mv.IsLoaded))
                {
                    mv.ProcessArguments(arguments);

                    if (arguments != null && arguments.Length > 0)
                    {

                        App.abrirLibro = arguments[0];
                    }
                    mv.AbrirLibro();
                }
                else
                {
                    if (arguments != null && arguments.Length > 0)
                    {
                        App.abrirLibro = arguments[0];
                    }
                    
                }
            }
            else
            {
                if (arguments != null && arguments.Length > 0)
                {
                    App.abrirLibro = arguments[0];
                }
            }
        }

        protected void OnClosed(object sender, EventArgs e)
        {
            
            RegistryKey aux2 = Registry.CurrentUser.OpenSubKey(claveOriginal);
            if (aux2 != null)
            {
                try
                {
                    Registry.CurrentUser.DeleteSubKeyTree(claveWin);
                }
                catch (Exception ex)
                {

                }
                RegistryKey aux3 = Registry.CurrentUser.CreateSubKey(claveWin);

                Functions.CopyTo(aux2, aux3);

                aux2.Close();
                aux3.Close();
            }

            mutex.ReleaseMutex();
        }

    }
}
