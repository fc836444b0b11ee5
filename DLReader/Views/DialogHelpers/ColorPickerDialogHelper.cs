using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Interop;

namespace DLReader.Views.DialogHelpers
{
    /// <summary>
    /// Wraps the native Win32 colour dialog so it can be shown through DialogHelper as an owned
    /// modal window.
    /// </summary>
    public class ColorPickerDialogHelper : ModalityHelper
    {
        [DllImport("comdlg32.dll")]
        private static extern int ChooseColorA(ref CHOOSECOLOR pChoosecolor);
            
        /// <summary>
        /// Field order and widths must match the native structure, because lStructSize is taken
        /// from this layout.
        /// </summary>
        private struct CHOOSECOLOR
        {
            public int lStructSize;
            public int hwndOwner;
            public int hInstance;
            public int rgbResult;
            public IntPtr lpCustColors;
            public int Flags;
            public int lCustData;
            public int lpfnHook;
            public int lpTemplateName;
        }

        public void ShowModal(System.Windows.Window owner)
        {
            // The handle only exists once the owner window has been loaded, which DialogHelper
            // ensures by calling this from its Loaded handler.
            IntPtr hWnd = new WindowInteropHelper(owner).Handle;

            // Opciones para mostrar el ColorPicker.
            var dlgOpt = new CHOOSECOLOR()
            {
                lStructSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(CHOOSECOLOR)),
                hwndOwner = hWnd.ToInt32(),
                rgbResult = System.Drawing.ColorTranslator.ToWin32(this.Color),
                Flags = 0x100 | 0x1
            };

            try
            {
                // Lista de colores custom
                dlgOpt.lpCustColors = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(4 * 16);
                // Sixteen custom-colour slots of four bytes each, so 64 bytes, matching the 4 * 16
                // block allocated above.
                byte[] customUserColors = new byte[64];

                // The first slot holds the current colour as a COLORREF, in byte order R, G, B, A.
                customUserColors[0] = Color.R;
                customUserColors[1] = Color.G;
                customUserColors[2] = Color.B;
                customUserColors[3] = Color.A;

                //La siguientes es estructura es invertida RGBA --[0|1|2|3]
                for (int i = 4; i < 64; ++i)
                    customUserColors[i] = (byte)(i % 4 == 3 ? 0 : 255); // Pongo el alpha a 0 y el resto de componentes a 255

                // Copies all 64 bytes; the native dialog reads sixteen entries from this block.
                System.Runtime.InteropServices.Marshal.Copy(customUserColors, 0, dlgOpt.lpCustColors, 4 * 16);

                // Mostramos el colorPicker y cogemos el resultado
                Result = ChooseColorA(ref dlgOpt) !=0;

                // On cancel the incoming Color is left unchanged, so callers can always read Color
                // afterwards.
                if (Result)
                {
                    // FromWin32 reads the native value as a COLORREF (red in the low byte) and
                    // returns an opaque colour.
                    Color = System.Drawing.ColorTranslator.FromWin32(dlgOpt.rgbResult);
                }
            }
            finally
            {
                // Liberamos la memoria
                System.Runtime.InteropServices.Marshal.FreeCoTaskMem(dlgOpt.lpCustColors);
            }
        }

        public System.Drawing.Color Color
        {
            get;
            set;
        }

        public bool Result
        {
            get;
            private set;
        }
    }
}
