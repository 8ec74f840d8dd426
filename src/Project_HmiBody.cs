using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace PPLC_Designer
{
    /// <summary>
    /// Класс Основных Настроек проека.
    /// </summary>
    [DefaultProperty("Node")]	
	public class Options
	{
        /// <summary>
        /// Конструктор класса Options по умолчанию
        /// </summary>
		public Options()
		{
		}
        /// <summary>
        /// Закрытая переменная состояния - смены активного документа
        /// </summary>
		private bool m_activeDocumentChanged;

        /// <summary>
        /// Закрытая переменная состояния - добавления контента документа.
        /// </summary>
        private bool m_contentAdded;

        /// <summary>
        /// Закрытая переменная состояния - удаления контента документа.
        /// </summary>
        private bool m_contentRemoved;
		#region контекстный интерфейс

        /// <summary>
        /// Открытая переменная Активный документ сменен.
        /// </summary>
        [Browsable(false)]
        [Category("Документ")]
        [Description("Признак смены документа")]
        public bool ActiveDocumentChanged
		{
			get {return m_activeDocumentChanged;}
			set {m_activeDocumentChanged = value;}
		}

        /// <summary>
        /// Открытая переменная Добавление контента документа выполнено.
        /// </summary>
        [Browsable(false)]
        [Category("Документ")]
        [Description("Признак добавлене нового контента документа")]
        public bool ContentAdded
		{
			get {return m_contentAdded;}
			set {m_contentAdded = value;}
		}
        /// <summary>
        /// Открытая переменная Удаление контента документа выполнено.
        /// </summary>
        [Browsable(false)]
        [Category("Документ")]
        [Description("Признак удаления контента документа")]
        public bool ContentRemoved
        {
            get { return m_contentRemoved; }
            set { m_contentRemoved = value; }
        }
        /// <summary>
        /// Переменная номер COM порта
        /// </summary>
		private int m_COM_Num=1;
        [Category("Связь")]
        [Description("Номер COM порта")]
        public int COM
		{ 
			get{return m_COM_Num;} 
			set 
			{ 
				// Only the lower bound is checked, so values above 63 are accepted despite the
				// message.
				if (value<1)
				{
					// This reassigns the current value, which is always at least 1, before the
					// exception is raised.
					COM=m_COM_Num;
					throw new ArgumentException("Неверный Номер СОМ порта. Введите значение от 1 до 63.");
				}
				m_COM_Num=value;
			}
		}
        /// <summary>
        /// Закрытая переменная Номер станции
        /// </summary>
        private int m_Node;
        /// <summary>
        /// получить/сохранить Номер станции
        /// </summary>
        [Category("Связь")]
        [Description("Адрес станции")]
        public int Node
        { 
            get { return m_Node; } 
            set { m_Node = value; } 
        }
        /// <summary>
        /// Перечисляемый тип канала связи ПК с ПЛК
        /// </summary>
        public enum CanalType { COM_Port, FregatServer }
        /// <summary>
        /// Закрытая переменная тип канала связи ПК с ПЛК
        /// </summary>
        private CanalType CammType;
        /// <summary>
        /// получить/сохранить тип канала связи ПК с ПЛК
        /// </summary>
        [Category("Связь")]
        [Description("Канал связи")]
        public CanalType Канал
        {
            get { return CammType; }
            set { CammType = value; }
        }
		[Browsable(false)]
		public bool LocalCOM
		{
			get { return CammType == CanalType.COM_Port; }
			// false selects the server channel, since the enum has only two members.
			set { if (value) CammType=CanalType.COM_Port;
				else CammType = CanalType.FregatServer;}
		}
		#endregion
	}

	internal class Project_x
	{
		public Project_x()
		{
		}
	}
}
