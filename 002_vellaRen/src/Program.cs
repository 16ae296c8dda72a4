using System;
using System.Windows.Forms;

namespace vellaRen
{
    /// <summary>
    /// Arguments are read by position: service address, then user, then password. Any that are
    /// missing stay null and are passed to the form as null.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        private static void Main(params string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            string url = null;
            string authUser=null;
            string authPassword=null;

            // The first argument (if defined) is the URL
            if(args.Length>=1)
            {
                url = args[0];
            }
            if(args.Length>=2)
            {
                authUser = args[1];
            }
            if(args.Length>=3)
            {
                authPassword = args[2];
            }

            // Blocks until the window closes. Visual styles and text rendering must be set before
            // this first form is created.
            Application.Run(new LoyaltySample(url, authUser, authPassword));
        }
    }
}
