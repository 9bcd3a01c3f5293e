/*
 * Looks up strings and objects among this assembly's embedded resources through one lazily
 * created, shared ResourceManager. Each public lookup first calls GetResourceManager, then asks
 * the manager for the named entry, and returns null if the manager could not be created.
 */
using System;
using System.Resources;
using System.Globalization;
using System.Reflection;

namespace Rennoria.Web.UI.WebControls
{
	//
	//  A simple resource manager class that points at the assembly's own 
	//  embedded resources.  
	//
	internal sealed class AssemblyResourceManager
	{
		static private ResourceManager _resourceManager;

		private AssemblyResourceManager() { }

		private static void GetResourceManager()
		{
			if (_resourceManager == null)
			{
				try
				{
					// We use the AssemblyResourceManager class itself to load
					// the resources
					Type myType = typeof(AssemblyResourceManager);
					// The resource base name is this class's namespace, so lookups only find
					// resources named under that namespace in this class's assembly.
					_resourceManager = new ResourceManager(myType.Namespace,
						myType.Module.Assembly);
				}
				catch
				{
				}
			}
		}

		public static object GetObject(
			string name )
		{
			// A null culture makes ResourceManager use the current UI culture.
			return GetObject(null, name);
		}

		public static object GetObject(
			CultureInfo culture,
			string name)
		{
			GetResourceManager();

			if (_resourceManager != null)
				return _resourceManager.GetObject(name, culture);
			
			return null;
		}


		public static string GetString(
			string name )
		{
			return GetString(null, name);
		}

		public static string GetString(
			CultureInfo culture,
			string name)
		{
			GetResourceManager();

			if (_resourceManager != null)
				return _resourceManager.GetString(name, culture);
			
			return null;
		}

	}
}
