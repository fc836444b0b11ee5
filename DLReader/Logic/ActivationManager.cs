/*
 * Wraps the engine's DRM requests for activating, deactivating, returning loans and syncing
 * account data, all run synchronously on the scheduler of the Engine created in the constructor.
 * Checked requests that fail are raised through ActivationError with the engine's error code, and
 * successful changes through ActivationChanged. Deactivate also removes the application's registry
 * key. Unless App.enActivacion is set, it then hides the main window and shows the activation
 * dialog, and it ends the process if no activation follows.
 */
#region

using System;
using System.Collections.Generic;
using System.Security;
using System.Runtime.InteropServices;

using Dalrifen.BookEngine;
using DLReader.Logic;
using Microsoft.Win32;
using DLReader.Common;
using DLReader.Presentation;
using DLReader.Views;

#endregion

namespace DLReader.Logic
{
	public class ActivationManager
	{

		public delegate void ActivationChangedDelegate();
		public event ActivationChangedDelegate ActivationChanged;

		public delegate void ActivationErrorDelegate(Errors error);
		public event ActivationErrorDelegate ActivationError;

		public event VendorIdListChanged VendorIdListChanged;

		
		private readonly Engine engine;
		private readonly DRMScheduler scheduler;
		private VendorIdListProvider vendorIdListProvider;

		
		public ActivationManager()
		{
			engine = new Engine();
			scheduler = engine.DRMScheduler;
		}

		public bool Activated
		{
			get { return engine.CurrentActivation.IsValid; }
		}

		public string UserName
		{
			get { return engine.CurrentActivation.UserName; }
		}

		/// <summary>
		/// An existing activation is removed first, which also runs Deactivate's registry and
		/// dialog steps. The password exists in unmanaged memory only for Init and is zeroed and
		/// freed in finally, even if Init throws.
		/// </summary>
		public void Activate(string userId, SecureString password, string provider = "AdobeID")
		{
			if (Activated)
				Deactivate();

			using (var request = new DRMActivationRequestClass())
			{
				var dst = Marshal.SecureStringToCoTaskMemUnicode(password);
				try
				{
					request.Init(userId, dst.ToInt32(), provider, false);
				}
				finally
				{
					if (dst != IntPtr.Zero)
					{
						Marshal.ZeroFreeCoTaskMemUnicode(dst);
					}
				}


				// On success the account data is synced before listeners are told; a failed sync
				// is not reported.
				if (ProcessRequest(request as DRMRequest, true))
				{
					UpdateAccountInformationInternal();
					OnActivationChanged();
				}
			}            
		}

		/// <summary>
		/// Passes the fulfilment id and the two strings to Init in the places Activate uses for
		/// user id, password and provider; only success raises ActivationChanged.
		/// </summary>
		public void ReturnLoan(string fulfillmentId, string password = "zz", string provider = "zz")
		{
			using (var request = new DRMActivationRequestClass())
			{
				SecureString contraseña = new SecureString();
				foreach (char c in password) contraseña.AppendChar(c);

				var dst = Marshal.SecureStringToCoTaskMemUnicode(contraseña);
				try
				{
					request.Init(fulfillmentId, dst.ToInt32(), provider, false);
				}
				finally
				{
					if (dst != IntPtr.Zero)
					{
						Marshal.ZeroFreeCoTaskMemUnicode(dst);
					}
				}


				if (ProcessRequest(request as DRMRequest, true))
				{
					OnActivationChanged();
				}
			}
		}

		/// <summary>
		/// Same request shape as ReturnLoan, with the resource id in the password place; only a
		/// failure is reported.
		/// </summary>
		public void UpdateLoans(string operatorURL, string resourceID, string provider = "ww")
		{
			using (var request = new DRMActivationRequestClass())
			{
				SecureString password = new SecureString();
				foreach (char c in resourceID) password.AppendChar(c);
				var dst = Marshal.SecureStringToCoTaskMemUnicode(password);
				try
				{
					request.Init(operatorURL, dst.ToInt32(), provider, false);
				}
				finally
				{
					if (dst != IntPtr.Zero)
					{
						Marshal.ZeroFreeCoTaskMemUnicode(dst);
					}
				}

				ProcessRequest(request as DRMRequest, true);
			}
		}

		public void UpdateAccountInformation()
		{
			if (UpdateAccountInformationInternal())
				OnActivationChanged();
		}

		/// <summary>
		/// The registry and window steps sit in finally, so they run even if the deactivation
		/// request throws.
		/// </summary>
		public void Deactivate()
		{
			try
			{
				using (var request = new DRMDeactivationRequestClass())
				{
					request.Init();
					ProcessRequest(request as DRMRequest, true);
				}
			}
			finally
			{
				if (Registry.CurrentUser.OpenSubKey(App.claveApp) != null) Registry.CurrentUser.DeleteSubKeyTree(App.claveApp);
				// While App.enActivacion is set, only the registry key removal above takes place.
				if (!App.enActivacion)
				{
					App.primeraVez = true;
					Registry.SetValue(App.keyName, "activada", 0);
					App.activada = false;
					//Desactivo la vista de la biblioteca
					System.Windows.Application.Current.MainWindow.Hide();
					if (MainWindow.tipoVista != ApplicationViewType.Library)
					{
						StoreToolbarControl.pila.Clear();
						App.irAdescargas = true;
						App.navegador.DocumentText = "";
						Functions.PerformClick(StoreToolbarControl.atras);
					}
					Activacion aux = new Activacion(this);
					// ShowDialog blocks until the dialog closes; App.activada then tells whether
					// activation happened.
					aux.ShowDialog();
					if (App.activada)
					{
						//Se activo el admin, se añade el libro que activo el proceso
						if (App.abrirLibro != null)
						{
							((MainWindow)System.Windows.Application.Current.MainWindow).application.LibraryPresenter.AddBook(false);
							App.primeraVez = false;
							App.abrirLibro = null;
						}
						((MainWindow)System.Windows.Application.Current.MainWindow).ActivateWindow();
						// Values under App.claveWin are copied into a freshly created App.claveApp
						// key, replacing the one deleted above.
						RegistryKey win = Registry.CurrentUser.OpenSubKey(App.claveWin);
						RegistryKey app = Registry.CurrentUser.CreateSubKey(App.claveApp);
						Functions.CopyTo(win, app);
						win.Close();
						app.Close();
						Activacion.result.Close();
						
					}
					else
					{
						System.Windows.Forms.Application.Exit();
						Environment.Exit(0);
					}
				}
			}
		}

		/// <summary>
		/// Returns the follow-up url on success, or null after ActivationError has been raised.
		/// </summary>
		public string AccountJoiningRequest(string userId, string operatorUrl)
		{
			string followURL = null;
			using (var request = new DRMAccountJoinRequestClass())
			{
				request.Init(userId, operatorUrl, "");
				if (ProcessRequest(request as DRMRequest, true))
				{
					followURL = request.FollowUpURL;
				}
				return followURL;
			}
			
		}

		/// <summary>
		/// Null until RequestVendorIdListAsync has created a provider and that provider reports it
		/// has loaded.
		/// </summary>
		public IList<VendorInfo> VendorIdList
		{
			get
			{
				return vendorIdListProvider != null && vendorIdListProvider.Loaded ? vendorIdListProvider.VendorIdList : null;
			}
		}

		public void RequestVendorIdListAsync()
		{
			InitVendorIdProvider();
		}

		private bool UpdateAccountInformationInternal()
		{
			using (var request = new DRMSyncAccountInfoRequestClass())
			{
				request.Init();
				return ProcessRequest(request as DRMRequest, false);
			}
		}

		/// <summary>
		/// Returns true when the request has no errors; checkForErrors only decides whether a
		/// failure is also raised as ActivationError.
		/// </summary>
		private bool ProcessRequest(DRMRequest request, bool checkForErrors = true)
		{
			request.Synchronous = true;
			
			scheduler.ScheduleRequest(request);
			scheduler.ProcessRequests();

			if (checkForErrors && request.HasErrors)
				OnActivationError(request.ErrorCode);

			return !request.HasErrors;
		}

		private void OnActivationChanged()
		{
			if (ActivationChanged != null)
				ActivationChanged();
		}

		private void OnActivationError(Errors error)
		{
			if (ActivationError != null)
				ActivationError(error);
		}

		private void InitVendorIdProvider()
		{
			vendorIdListProvider = new VendorIdListProvider();
			vendorIdListProvider.VendorIdListChanged += () =>
			{
				if (VendorIdListChanged != null)
					VendorIdListChanged();
			};
		}
	}
}
