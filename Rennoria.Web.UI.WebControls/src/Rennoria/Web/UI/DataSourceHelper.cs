using System;
using System.Collections;
using System.ComponentModel;
using Rennoria.Web.UI;
using Rennoria.Web.UI.WebControls;

namespace Rennoria.Web.UI
{
	/// <summary>
	/// Provide the DataBinding method for other databound controls
	/// </summary>
	internal sealed class DataSourceHelper
	{
		/// <summary>
		/// Private constructor, so the class is used only through its static members.
		/// </summary>
		private DataSourceHelper()
		{
			// nothing to do
		}

		/// <summary>
		/// Turns a data source into something enumerable. Returns null for a null source and for a
		/// source that is neither IEnumerable nor IListSource. Throws ArgumentException when the
		/// source holds a list of lists and no matching member is found.
		/// </summary>
		internal static IEnumerable GetResolvedDataSource( Object dataSource, String dataMember )
		{
			if ( dataSource == null ) 
			{
				return null;
			}

			// A plain IEnumerable is returned as it is, and dataMember is ignored.
			IEnumerable dataSourceEnumerable = dataSource as IEnumerable;
			if ( dataSourceEnumerable != null ) 
			{
				return dataSourceEnumerable;
			}

			IListSource dataSourceList = dataSource as IListSource;
			if ( dataSourceList != null ) 
			{
				// This is a special IListSource contains a list of other
				// listsource. Use the first one of it for DataBind.
				IList list = dataSourceList.GetList();
				if ( !dataSourceList.ContainsListCollection ) 
				{
					// A single-list IListSource is returned directly, without looking at
					// dataMember.
					return list;
				}

				// A list collection that is not an ITypedList falls through and the method returns
				// null.
				ITypedList typedList = (object)list as ITypedList;
				if ( typedList != null ) 
				{
					PropertyDescriptorCollection propCollection = typedList.GetItemProperties( new PropertyDescriptor[0] );
					PropertyDescriptor propDescriptor = null;
					
					if( propCollection != null && propCollection.Count > 0 )
					{
						// dataMember is read here without a null check, so a null value throws
						// before any lookup is done.
						if ( dataMember.Length == 0 ) 
						{
							// User didn't ask for a certain data member. Try to hand him the
							// first one we can find.
							propDescriptor = propCollection[0];
						}
						else
						{
							// Look for the specified data member. Ignore case while we are
							// at it.
							propDescriptor = propCollection.Find( dataMember, true);
						}

						if ( propDescriptor != null ) 
						{
							// Members are read from the first row only, so the container list must
							// contain at least one element.
							Object target = list[0];
							Object targetObj = propDescriptor.GetValue( target );
							if ( targetObj is IEnumerable ) 
							{
								return ( IEnumerable ) targetObj;
							}
						}

						String errorMsg = AssemblyResourceManager.GetString( "EX_DS_DataMemberNotFound" );
						// this is an invalid situation to be in.
						throw new ArgumentException( errorMsg );
					}
					
					// Reached when the typed list exposes no properties at all.
					String msg = AssemblyResourceManager.GetString( "EX_DS_WithoutDataMember" );
					throw new ArgumentException( msg );
				}
			}

			return null;
		}

	}
}
