using System;
using System.ComponentModel;

namespace Rennoria.Web.UI.WebControls
{
	/// <summary>
	/// Description whose text is looked up by key in the assembly's string resources. A key the
	/// resources do not hold is shown as it is.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	internal sealed class ResDescriptionAttribute : DescriptionAttribute
	{
		private bool _replaced;

		public ResDescriptionAttribute(string key) : base(key)
		{
		}

		public override string Description
		{
			get
			{
				// Looked up once, on first read; the designer is the only reader.
				if (!_replaced)
				{
					_replaced = true;
					string text = AssemblyResourceManager.GetString(base.Description);
					if (text != null)
						DescriptionValue = text;
				}
				return base.Description;
			}
		}
	}
}
