using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace Obvaza.Properties
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "3.5.0.0"), DebuggerNonUserCode]
    internal class Resources
    {
        private static CultureInfo resourceCulture;

        private static ResourceManager resourceMan;

        internal Resources()
        {
        }

        internal static Bitmap color
        {
            get
            {
                return (Bitmap)Resources.ResourceManager.GetObject("color", Resources.resourceCulture);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return Resources.resourceCulture;
            }
            set
            {
                Resources.resourceCulture = value;
            }
        }

        internal static Bitmap flash
        {
            get
            {
                return (Bitmap)Resources.ResourceManager.GetObject("flash", Resources.resourceCulture);
            }
        }

        internal static Bitmap flash2
        {
            get
            {
                return (Bitmap)Resources.ResourceManager.GetObject("flash2", Resources.resourceCulture);
            }
        }

        internal static Bitmap ic_point
        {
            get
            {
                return (Bitmap)Resources.ResourceManager.GetObject("ic_point", Resources.resourceCulture);
            }
        }

        internal static Icon icon
        {
            get
            {
                return (Icon)Resources.ResourceManager.GetObject("icon", Resources.resourceCulture);
            }
        }

        internal static Icon icon_e
        {
            get
            {
                return (Icon)Resources.ResourceManager.GetObject("icon_e", Resources.resourceCulture);
            }
        }

        internal static Bitmap ImageContrastBG
        {
            get
            {
                return (Bitmap)Resources.ResourceManager.GetObject("ImageContrastBG", Resources.resourceCulture);
            }
        }

        internal static Bitmap led_green
        {
            get
            {
                return (Bitmap)Resources.ResourceManager.GetObject("led_green", Resources.resourceCulture);
            }
        }

        internal static Bitmap led_red
        {
            get
            {
                return (Bitmap)Resources.ResourceManager.GetObject("led_red", Resources.resourceCulture);
            }
        }

        internal static Bitmap mea1
        {
            get
            {
                return (Bitmap)Resources.ResourceManager.GetObject("mea1", Resources.resourceCulture);
            }
        }

        internal static Bitmap mea3
        {
            get
            {
                return (Bitmap)Resources.ResourceManager.GetObject("mea3", Resources.resourceCulture);
            }
        }

        internal static Bitmap pause
        {
            get
            {
                return (Bitmap)Resources.ResourceManager.GetObject("pause", Resources.resourceCulture);
            }
        }

        internal static Bitmap penwide1_2
        {
            get
            {
                return (Bitmap)Resources.ResourceManager.GetObject("penwide1_2", Resources.resourceCulture);
            }
        }

        internal static Bitmap penwide2_2
        {
            get
            {
                return (Bitmap)Resources.ResourceManager.GetObject("penwide2_2", Resources.resourceCulture);
            }
        }

        internal static Bitmap penwide3_2
        {
            get
            {
                return (Bitmap)Resources.ResourceManager.GetObject("penwide3_2", Resources.resourceCulture);
            }
        }

        internal static Bitmap penwide4_2
        {
            get
            {
                return (Bitmap)Resources.ResourceManager.GetObject("penwide4_2", Resources.resourceCulture);
            }
        }

        internal static Bitmap penwide5_2
        {
            get
            {
                return (Bitmap)Resources.ResourceManager.GetObject("penwide5_2", Resources.resourceCulture);
            }
        }

        internal static Bitmap PS_DASH
        {
            get
            {
                return (Bitmap)Resources.ResourceManager.GetObject("PS_DASH", Resources.resourceCulture);
            }
        }

        internal static Bitmap PS_DOT
        {
            get
            {
                return (Bitmap)Resources.ResourceManager.GetObject("PS_DOT", Resources.resourceCulture);
            }
        }

        internal static Bitmap ps_solid
        {
            get
            {
                return (Bitmap)Resources.ResourceManager.GetObject("ps_solid", Resources.resourceCulture);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(Resources.resourceMan, null))
                {
                    ResourceManager resourceManager = new ResourceManager("Obvaza.Properties.Resources", typeof(Resources).Assembly);
                    Resources.resourceMan = resourceManager;
                }
                return Resources.resourceMan;
            }
        }

        internal static Bitmap tool1
        {
            get
            {
                return (Bitmap)Resources.ResourceManager.GetObject("tool1", Resources.resourceCulture);
            }
        }

        internal static Bitmap tool3
        {
            get
            {
                return (Bitmap)Resources.ResourceManager.GetObject("tool3", Resources.resourceCulture);
            }
        }

        internal static string toolbar_yaml
        {
            get
            {
                return Resources.ResourceManager.GetString("toolbar_yaml", Resources.resourceCulture);
            }
        }
    }
}
