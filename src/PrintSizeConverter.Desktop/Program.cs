/*
 * Runs the main window and reopens it in a loop whenever the closed form reports a language
 * change, carrying over its last bounds and window state.
 */
using System.Drawing;

namespace PrintSizeConverter.Desktop;

internal static class Program
{
    [STAThread]
    private static void Main()
    {
        ApplicationConfiguration.Initialize();

        // Restarting for a language change reopens the window where it was.
        Rectangle? bounds = null;
        var state = FormWindowState.Normal;

        while (true)
        {
            var form = new MainForm();
            if (bounds is { } saved)
            {
                // Manual placement keeps the default start position from overriding the restored
                // location.
                form.StartPosition = FormStartPosition.Manual;
                form.Bounds = saved;
                form.WindowState = state;
            }

            Application.Run(form);

            if (!form.LanguageChanged)
                break;

            bounds = form.LastBounds;
            state = form.LastState;
        }
    }
}
