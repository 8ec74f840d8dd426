/*
 * A button macro that jumps to a chosen page. ID holds the target page's ID, and ParamL holds that
 * page's current index in the project page list. On load, the stored ParamL is taken as the ID,
 * and CallPostProsess turns it back into an index. Reading or setting the page name recomputes the
 * index from the ID through the project's lookup.
 */
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;
using PPLC_Designer.ProjectProperty;

namespace PPLC_Designer.Project_Body
{
	public class GoTo_Page : TParamMacros_Panel
	{   
		int ID;
		string[] PageNames;
		string PageName;

		public GoTo_Page(PropertyGrid pg, TProjectXml aProjectXml) : base(pg)
		{
			Makros = (byte)MacrosTypes.eGoTo_Page;
		}
		
		public GoTo_Page(XmlTextReader xmlIn,byte mKey,byte mMakros,PropertyGrid PgGr) : base(xmlIn,mKey,mMakros,PgGr)
		{
			// The byte read from XML is kept as the page ID, not as an index.
			ID = ParamL;
		}

		protected override void CallPostProsess()
		{
			ParamL = PPLC_SolutionExplorer.ProjectXml.GetPageIndex(ID);
		}

        [Category("Тип")]
        [Description("При нажатии кнопки выполняется переход на указанную страницу")]
		public override string Тип_Макроса    {get{return MacrosNames[Makros];}} 

		[Description("Перейти на страницу с именем")]
		[Category("Панель")]
		[TypeConverter(typeof(PagenameTypeConverter))]
		public string На_страницу
		{
			get
			{
				PageNames = PPLC_SolutionExplorer.ProjectXml.GetPagesNameArray();
				ParamL = PPLC_SolutionExplorer.ProjectXml.GetPageIndex(ID);
				// A lookup result of 255 means no page has this ID. The warning is skipped when
				// PageName already equals the placeholder compared below.
				if(ParamL == 255)
				{
					if(PageName != "Страница???")
					{
						PPLC_SolutionExplorer.m_outputWindow.OutputLine("В макросе ссылка на несуществующую страницу.\n");
						MessageBox.Show("В макросе ссылка на несуществующую страницу","Внимание!!!");
					}
					// Falls back to the last page name; with five pages, ParamL becomes 4.
					ParamL = (byte)(PageNames.Length - 1);
				}
				PageName = PageNames[ParamL];
				return PageName;
			}
			set
			{
				PageNames = PPLC_SolutionExplorer.ProjectXml.GetPagesNameArray();
				// The chosen name is converted to an ID first, so both ID and ParamL follow the
				// new selection.
				ID = PPLC_SolutionExplorer.ProjectXml.GetPageID(value);
				ParamL = PPLC_SolutionExplorer.ProjectXml.GetPageIndex(ID);
				if(ParamL == 255)
				{
					PPLC_SolutionExplorer.m_outputWindow.OutputLine("В переходе ссылка на удаленную страницу.\n");
					MessageBox.Show("В переходе ссылка на удаленную страницу","Внимание!!!");
					ParamL = (byte)(PageNames.Length - 1);
				}
				PageName = PageNames[ParamL];
			}
		}
	}
}
