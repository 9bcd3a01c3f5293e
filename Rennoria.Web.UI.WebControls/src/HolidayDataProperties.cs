/*
 * Holds the holiday data-binding settings: a data source and data member kept in plain fields,
 * plus the names of source columns for the name, description, date, CSS class and several repeat
 * settings. The column-name properties read ViewState under their own name and return an empty
 * string when nothing is stored. DataSource is type-checked when assigned and, like DataMember, is
 * not placed in ViewState, whereas the column names are.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Rennoria.Web.UI.WebControls
{
	/// <summary>
	/// Represents the data binding properties of Calendar.
	/// </summary>
	/// <example>
	/// <para>The example below demonstrates how to create an object of this class in ASP.NET files and set its 
	/// properties using both syntaxes of property subelements and property attributes.</para>
	/// <code>
	/// <![CDATA[
	/// 
	/// <%@ Register Namespace="Rennoria.Web.UI.WebControls" Assembly="Rennoria.Web.UI.WebControls.EventCalendar" TagPrefix="cp"  %>
	/// 
	/// <html>
	///		<body>
	///			<form id="EventCalendarControl" method="post" runat="server">
	///				<cp:Calendar id="EventCalendar" runat="server">
	///					<HolidayData DataMember="" NameField="Name" DateField="Time" />
	///				</cp:EventCalendar>
	///	</body>
	/// </code>
	/// </example>
	/// <example>
	/// <para>The example below demonstrates in C# how to bind data to an object of this class.</para>
	/// <code>
	/// <![CDATA[
	/// sqlConn.Open();
	/// SqlDataAdapter adapter = new SqlDataAdapter(sqlCmd);
	/// DataSet ds = new DataSet();
	/// adapter.Fill(ds, "Holiday");
	/// //...
	/// EventCalendar.DataMember = "Holiday";
	/// EventCalendar.HolidayData.NameField = "Name";
	/// EventCalendar.HolidayData.DateField = "Time";
	/// EventCalendar.DataSource = ds;
	/// EventCalendar.DataBind();
	/// ]]>
	/// </code>
	/// </example>
	[
	TypeConverter(typeof(ExpandableObjectConverter)),
	]
	public sealed class HolidayDataProperties : BaseProperties
	{
		/// <summary>
		/// Held only in this field and not in ViewState, so a value assigned on one request is not
		/// restored from view state on the next.
		/// </summary>
		object _DataSource;
		[
		ResDescription("ATT_HolidayData_DataSource"),
		Browsable(false),
		]
		public object DataSource
		{
			get { return _DataSource; }
			set
			{
				// Null is allowed and clears the source. Any other value must implement
				// IListSource, as DataSet does, or IEnumerable, as arrays and lists do. An int
				// fails both tests and throws ArgumentException, leaving the previous source in
				// place.
				if (value != null && !(value is IListSource || value is IEnumerable))
				{
					string szError = AssemblyResourceManager.GetString("EX_DS_InvalidDataSource");
					throw (new ArgumentException(szError, "DataSource"));
				}
				_DataSource = value;
			}
		}
		/// <summary>
		/// Starts as the empty string rather than null. The setter accepts any value, including
		/// null, and like DataSource this value is not stored in ViewState.
		/// </summary>
		string _DataMember = string.Empty;

		[
		Category("HolidayData"),
		DefaultValue(""),
		ResDescription("ATT_HolidayData_DataMember"),
		]
		public string DataMember
		{
			get { return _DataMember; }
			set { _DataMember = value; }
		}

		[
		DefaultValue(""),
		Category("HolidayData"),
		NotifyParentProperty(true),
		ResDescription("ATT_HolidayData_NameField")
		]
		public string NameField
		{
			get
			{
				// A missing entry yields the empty string, so callers can test for an empty string
				// rather than null. Storing null also reads back as the empty string.
				object oTemp = ViewState["NameField"];
				if (oTemp != null)
				{
					return (string)oTemp;
				}

				return string.Empty;
			}
			set
			{
				// Unlike the EventbarProperties setters, these do not call SetItemDirty. A value
				// reaches saved view state only if it is assigned while view-state tracking is on.
				ViewState["NameField"] = value;
			}
		}

		[
		DefaultValue(""),
		Category("HolidayData"),
		NotifyParentProperty(true),
		ResDescription("ATT_HolidayData_DescriptionField")
		]
		public string DescriptionField
		{
			get
			{
				object oTemp = ViewState["DescriptionField"];
				if (oTemp != null)
				{
					return (string)oTemp;
				}

				return string.Empty;
			}
			set
			{
				ViewState["DescriptionField"] = value;
			}
		}

		[
		DefaultValue(""),
		Category("HolidayData"),
		NotifyParentProperty(true),
		ResDescription("ATT_HolidayData_DateField"),
		]
		public string DateField
		{
			get
			{
				object oTemp = ViewState["DateField"];
				if (oTemp != null)
				{
					return (string)oTemp;
				}

				return string.Empty;
			}
			set
			{
				ViewState["DateField"] = value;
			}
		}

		/// <summary>
		/// This property carries no Category attribute, so a property grid lists it outside the
		/// HolidayData category used by the other column-name properties.
		/// </summary>
		[
		DefaultValue(""),
		NotifyParentProperty(true),
		ResDescription("ATT_HolidayData_CssClassField"),
		]
		public string CssClassField
		{
			get
			{
				object oTemp = ViewState["CssClassField"];
				if (oTemp != null)
				{
					return (string)oTemp;
				}

				return string.Empty;
			}
			set
			{
				ViewState["CssClassField"] = value;
			}
		}

		/// <summary>
		/// Each Repeat*Field property below only stores a column name. None of them checks that the
		/// column exists in the data source or that the name is non-empty.
		/// </summary>
		[
		DefaultValue(""),
		Category("HolidayData"),
		NotifyParentProperty(true),
		ResDescription("ATT_HolidayData_RepeatField"),
		]
		public string RepeatField
		{
			get
			{
				object oTemp = ViewState["RepeatField"];
				if (oTemp != null)
				{
					return (string)oTemp;
				}

				return string.Empty;
			}
			set
			{
				ViewState["RepeatField"] = value;
			}
		}

		[
		DefaultValue(""),
		Category("HolidayData"),
		NotifyParentProperty(true),
		ResDescription("ATT_HolidayData_RepeatDayOfMonthField"),
		]
		public string RepeatDayOfMonthField
		{
			get
			{
				object oTemp = ViewState["RepeatDayOfMonthField"];
				if (oTemp != null)
				{
					return (string)oTemp;
				}

				return string.Empty;
			}
			set
			{
				ViewState["RepeatDayOfMonthField"] = value;
			}
		}

		[
		DefaultValue(""),
		Category("HolidayData"),
		NotifyParentProperty(true),
		ResDescription("ATT_HolidayData_RepeatModeField"),
		]
		public string RepeatModeField
		{
			get
			{
				object oTemp = ViewState["RepeatModeField"];
				if (oTemp != null)
				{
					return (string)oTemp;
				}

				return string.Empty;
			}
			set
			{
				ViewState["RepeatModeField"] = value;
			}
		}
		/// <summary>
		/// Same pattern as NameField: an empty string is returned when nothing or null was stored.
		/// </summary>
		[
		DefaultValue(""),
		Category("HolidayData"),
		NotifyParentProperty(true),
		ResDescription("ATT_HolidayData_RepeatEndDateField"),
		]
		public string RepeatEndDateField
		{
			get
			{
				object oTemp = ViewState["RepeatEndDateField"];
				if (oTemp != null)
				{
					return (string)oTemp;
				}

				return string.Empty;
			}
			set
			{
				ViewState["RepeatEndDateField"] = value;
			}
		}
		[
		DefaultValue(""),
		Category("HolidayData"),
		NotifyParentProperty(true),
		ResDescription("ATT_HolidayData_RepeatPeriodicField"),
		]
		public string RepeatPeriodicField
		{
			get
			{
				object oTemp = ViewState["RepeatPeriodicField"];
				if (oTemp != null)
				{
					return (string)oTemp;
				}

				return string.Empty;
			}
			set
			{
				ViewState["RepeatPeriodicField"] = value;
			}
		}
		[
		DefaultValue(""),
		Category("HolidayData"),
		NotifyParentProperty(true),
		ResDescription("ATT_HolidayData_RepeatWeekNumberField"),
		]
		public string RepeatWeekNumberField
		{
			get
			{
				object oTemp = ViewState["RepeatWeekNumberField"];
				if (oTemp != null)
				{
					return (string)oTemp;
				}

				return string.Empty;
			}
			set
			{
				ViewState["RepeatWeekNumberField"] = value;
			}
		}

		[
		DefaultValue(""),
		Category("HolidayData"),
		NotifyParentProperty(true),
		ResDescription("ATT_HolidayData_RepeatWeekdayField"),
		]
		public string RepeatWeekdayField
		{
			get
			{
				object oTemp = ViewState["RepeatWeekdayField"];
				if (oTemp != null)
				{
					return (string)oTemp;
				}

				return string.Empty;
			}
			set
			{
				ViewState["RepeatWeekdayField"] = value;
			}
		}
	}
}
