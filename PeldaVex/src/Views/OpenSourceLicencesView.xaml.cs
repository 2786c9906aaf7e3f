/*
 * Shows the licence text by building a web view whose inline page, once loaded, runs a script that
 * clicks a hidden link and so goes straight to license.html.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.Views
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class OpenSourceLicencesView : ContentPage
  {
    public OpenSourceLicencesView()
    {
      InitializeComponent();

      // default.css and license.html are relative links, resolved against the web view's base
      // location, which is not set here.
      var webview = new WebView
      {
        Source = new HtmlWebViewSource()
        {
          Html = @"<html>
                                <head>
                                <link rel=""stylesheet"" href=""default.css"">
                                </head>
                                <body onload=""myFunction()"">
                                <p><a id=""test"" style=""visibility: hidden"" href=""license.html"">next page</a></p>

                                
                                <script>
                                function myFunction() {
                                document.getElementById('test').click();
                                }
                                </script>

                                </body>
                                </html>"
        }
      };

      // Replaces any content the XAML layout set, so the web view fills the whole page.
      Content = webview;
    }
  }
}
