/*
 * Holds one settable flag recording whether the image-by-URL service is available; the constructor
 * does nothing.
 */
using GoogleSearchAPI.Silverlight.ServiceReferSB;
using System.ServiceModel;
using System.Windows.Markup;
using POCSolver.Util;

using POCSolver.GenAlgo;
using POCSolver.AppAlgn;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using POCSolver.TimeAndSpace;
using System.Windows.Controls;
using POCSolver;
using DemoProject.ServiceReference1;
namespace DemoProject
{
    public class ViewModel
    {
        public ViewModel()
        {

        }

        public  bool ImageByUrlServiceAvailable { get; set; }
        
    }
}
