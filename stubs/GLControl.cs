// Stand-in for OpenTK.GLControl, which no registry serves for OpenTK 2.0: a WinForms control that
// owns an OpenTK GraphicsContext on its own X11 window (Mono's System.Windows.Forms driver).
using System;
using System.Reflection;
using System.Windows.Forms;
using OpenTK.Graphics;
using OpenTK.Platform;

namespace OpenTK
{
    public class GLControl : UserControl
    {
        private IGraphicsContext _context;
        private IWindowInfo _windowInfo;

        public GLControl()
        {
            SetStyle(ControlStyles.Opaque | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            Toolkit.Init();
            // Works only with Mono's X11 WinForms driver, read by reflection, whereas OpenTK's
            // GLControl also supports Windows and macOS.
            Type xplat = Type.GetType("System.Windows.Forms.XplatUIX11, System.Windows.Forms");
            object Field(string name) =>
                xplat.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            _windowInfo = Utilities.CreateX11WindowInfo((IntPtr)Field("DisplayHandle"), (int)Field("ScreenNo"),
                Handle, (IntPtr)Field("RootWindow"), IntPtr.Zero);
            _context = new GraphicsContext(GraphicsMode.Default, _windowInfo);
            _context.MakeCurrent(_windowInfo);
            ((IGraphicsContextInternal)_context).LoadAll();
            base.OnHandleCreated(e);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            _context?.Dispose();
            _context = null;
            base.OnHandleDestroyed(e);
        }

        public void MakeCurrent()
        {
            _context.MakeCurrent(_windowInfo);
        }

        public void SwapBuffers()
        {
            _context.SwapBuffers();
        }
    }
}
