/*
 * Holds the data binding settings for resources: a data source object plus the names of the fields
 * to read values, names, descriptions and available or unavailable times from. The
 * ExpandableObjectConverter lets a designer property grid show these settings as nested,
 * expandable entries. Only DataSource checks its input; the field-name properties store whatever
 * they are given.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web.UI;

namespace Rennoria.Web.UI.WebControls
{
	/// <summary>
	/// 数据操作类
	/// </summary>
	[
	TypeConverter(typeof(ExpandableObjectConverter))
	]
	public sealed class ResourceDataProperties
	{
		/// <summary>
		/// Starts as null, meaning no source; only the DataSource setter writes it, after its type
		/// check.
		/// </summary>
		private object _DataSource;
		/// <summary>
		/// The field names start empty, matching each property's DefaultValue(""), so a designer
		/// treats an untouched property as default and does not persist it.
		/// </summary>
		private string _DataMember = String.Empty;
		private string _ValueField = String.Empty;
		private string _NameField = String.Empty;
		private string _DescriptionField = String.Empty;
		private string _UnavailableTimeField = String.Empty;
		private string _AvailableTimeField = string.Empty;

		/// <summary>
		/// 数据源
		/// </summary>
		[
		Browsable(false),
		Category("ResourceData"),
		ResDescription("ATT_ResourceData_DataSource"),
		]
		public object DataSource
		{
			set		
			{
				// Null is accepted to clear the source; anything else must be an IListSource or
				// IEnumerable or an ArgumentException is thrown before the field changes.
				if (value != null &&
					!(value is IListSource) &&
					!(value is IEnumerable))
				{
					// The message text is looked up by key in the assembly's resources rather than
					// written here.
					string errorMessage = AssemblyResourceManager.GetString("EX_DS_InvalidDataSource");
					throw new ArgumentException(errorMessage, "DataSource");
				}
				
				_DataSource = value;
			}
			get
			{
				return _DataSource;
			}
		}


		/// <summary>
		/// 数据源成员
		/// </summary>
		[
		Category("ResourceData"),
		ResDescription("ATT_ResourceData_DataMember"),
		DefaultValue(""),
		]
		public string DataMember
		{
			set
			{
				// Nothing is checked here, so assigning null stores null, and the getter then
				// returns null rather than the empty default.
				_DataMember = value;
			}
			get
			{
				return _DataMember;
			}
		}

		/// <summary>
		/// 数据值域字段
		/// </summary>
		[
		Category("ResourceData"),
		ResDescription("ATT_ResourceData_ValueField"),
		DefaultValue(""),
		]
		public string ValueField
		{
			set
			{
				_ValueField = value;
			}
			get
			{
				return _ValueField;
			}
		}

		/// <summary>
		/// 数据名称域字段
		/// </summary>
		[
		Category("ResourceData"),
		ResDescription("ATT_ResourceData_NameField"),
		DefaultValue(""),
		]
		public string NameField
		{
			set
			{
				_NameField = value;
			}
			get
			{
				return _NameField;
			}
		}

		/// <summary>
		/// 数据描述域字段
		/// </summary>
		[
		Category("ResourceData"),
		ResDescription("ATT_ResourceData_DescriptionField"),
		DefaultValue(""),
		]
		public string DescriptionField
		{
			set
			{
				_DescriptionField = value;
			}
			get
			{
				return _DescriptionField;
			}
		}

		/// <summary>
		/// 不可用字段
		/// </summary>
		[
		Category("ResourceData"),
		ResDescription("ATT_ResourceData_UnavailableTimeField"),
		DefaultValue(""),
		]
		public string UnavailableTimeField
		{
			set
			{
				_UnavailableTimeField = value;
			}
			get
			{
				return _UnavailableTimeField;
			}
		}

		/// <summary>
		/// 可用字段
		/// </summary>
		[
		Category("ResourceData"),
		ResDescription("ATT_ResourceData_AvailableTimeField"),
		DefaultValue("")
		]
		public string AvailableTimeField
		{
			set
			{
				_AvailableTimeField = value;
			}
			get
			{
				return _AvailableTimeField;
			}
		}
	}
}
