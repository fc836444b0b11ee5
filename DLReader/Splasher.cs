/*
 * Holds an optional splash window in a static field. ShowSplash displays it and blocks the calling
 * thread for the given number of milliseconds. CloseSplash closes it and disposes it if it
 * supports disposal. Both methods do nothing while no window has been assigned.
 */
using System;
using System.Windows;
using System.Windows.Threading;

using DLReader.Common;
using DLReader.Presentation.Interfaces;

namespace DLReader
{
    public static class Splasher
    {
        private static Window splashScreen;

        public static Window SplashScreen
        {
            get { return splashScreen; }
            set { splashScreen = value; }
        }

        public static void ShowSplash(int duration = 0)
        {
            if (splashScreen != null)
            {
                splashScreen.Show();
                // Blocks the calling thread; the default of 0 returns right away.
                System.Threading.Thread.Sleep(duration);
            }
        }

        public static void CloseSplash()
        {
            if (splashScreen != null)
            {
                splashScreen.Close();
                // The field still refers to the closed window afterwards.
                if (splashScreen is IDisposable)
                    (splashScreen as IDisposable).Dispose();
            }
        }
    }
}
