using System.ComponentModel;

namespace PPLC_Designer.ProjectProperty
{
	/// <summary>
	/// Offers the names of the project's pages as the only values of a page-name property.
	/// </summary>
	public class PagenameTypeConverter : StringConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new StandardValuesCollection(PPLC_SolutionExplorer.ProjectXml.GetPagesNameArrayOK());
		}
	}
}
