/*
 * Hosts a WebView2 browser that opens the site named in config.ini. The constructor reads the Edge
 * folder and the domain from that file's Settings section, checks that a runtime can be found, and
 * then starts initialization. The completion event navigates to the domain. If no runtime is
 * found, the window shows an error and closes.
 */
using System.IO;
using System.Windows;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;

namespace ZalmeRel
{
    public partial class MainWindow : Window
    {
        private string edgePath;
        private string domain;

        public MainWindow()
        {
            InitializeComponent();

            // Reading Edge path from config file
            edgePath = ReadEdgePathFromConfig();
            domain = ReadDomainConfig();

            // Checking if WebView2 is installed
            if (IsWebView2RuntimeInstalled())
            {
                // Initialize WebView2
                webView2Control.CreationProperties = new CoreWebView2CreationProperties { BrowserExecutableFolder = edgePath };
                // The handler is subscribed before initialization starts so the completion event
                // cannot be missed. CreationProperties must already be set at this point, because
                // they are only read when the core starts.
                webView2Control.CoreWebView2InitializationCompleted += WebView2ControlOnInitializationCompleted;
                // This call is not awaited, so the constructor returns at once and the result
                // arrives through the completion event.
                webView2Control.EnsureCoreWebView2Async();
            }
            else
            {
                MessageBox.Show("WebView2 Runtime is not installed or Edge path is not configured. Please check the configuration.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                Close();
            }
        }

        private string ReadEdgePathFromConfig()
        {
            try
            {
                // The path is relative, so it is resolved against the current working directory
                // and not the executable's folder.
                string configFilePath = "config.ini";
                if (File.Exists(configFilePath))
                {
                    IniFile iniFile = new IniFile(configFilePath);
                    // This returns null only when the file is absent or reading throws. A missing
                    // key gives an empty string.
                    return iniFile.Read("EdgePath", "Settings");
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        private string ReadDomainConfig()
        {
            try
            {
                string configFilePath = "config.ini";
                if (File.Exists(configFilePath))
                {
                    IniFile iniFile = new IniFile(configFilePath);
                    return iniFile.Read("Domain", "Settings");
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        private bool IsWebView2RuntimeInstalled()
        {
            try
            {
                // This throws when no runtime is found in edgePath, or among installed runtimes
                // when edgePath is null. Any exception counts as not installed.
                CoreWebView2Environment.GetAvailableBrowserVersionString(edgePath);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private void WebView2Control_Loaded(object sender, RoutedEventArgs e)
        {
            webView2Control.NavigationCompleted += WebView2ControlOnNavigationCompleted;
        }

        private void WebView2ControlOnInitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            if (e.IsSuccess)
            {
                webView2Control.CoreWebView2.Navigate($"https://{domain}/");
            }
            else
            {
                MessageBox.Show("WebView2 initialization failed.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void WebView2ControlOnNavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
        }
    }
}
