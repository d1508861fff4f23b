using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using Localization;

namespace Updater.Properties
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0"), DebuggerNonUserCode]
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal Resources()
		{
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
        	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        	get
        	{
        		if (resourceMan == null)
        		{
        			resourceMan = new System.Resources.ResourceManager("Updater.Properties.Resources", typeof(Resources).Assembly);
        		}
        		return resourceMan;
        	}
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static global::System.Globalization.CultureInfo Culture()
		{
			return resourceCulture;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetCulture(global::System.Globalization.CultureInfo value)
		{
			resourceCulture = value;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static string GetResourceString()
		{
			return ResourceManager.GetString(StringTable.GetString(11410), resourceCulture);
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static global::System.Drawing.Icon GetIcon()
		{
			return (global::System.Drawing.Icon)ResourceManager.GetObject(StringTable.GetString(11418), resourceCulture);
		}

        internal static string warning
        {
        	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        	get
        	{
        		return ResourceManager.GetString("warning", resourceCulture);
        	}
        }

        internal static string prompt
        {
        	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        	get
        	{
        		return ResourceManager.GetString("prompt", resourceCulture);
        	}
        }
	}
}
