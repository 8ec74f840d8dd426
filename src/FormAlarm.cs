using System;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using PPLC_Designer.Page;
using PPLC_Designer.Project_Body;

namespace PPLC_Designer {
    /// <summary>
    /// Dockable editor for the project's alarms; grid rows map one-to-one by index to
    /// Alarm_List.AlarmList, as in FormPassword.
    /// </summary>
    public class FormAlarm : DockContent {

        public TAlarmList_View Alarm_List;   // Список аварий.
        PPLC_SolutionExplorer SlExp;

        private DataGridView dataGridView1;
        private Label label_AlarmCount;

        public FormAlarm(TAlarmList_View aAlarm_List, PPLC_SolutionExplorer aSlExp)
        {
            Alarm_List = aAlarm_List;
            Alarm_List.Visible = true;
            SlExp = aSlExp;

            InitializeComponent();

            foreach (TAlarm Item in Alarm_List.AlarmList)
                ShowRow(dataGridView1.Rows[dataGridView1.Rows.Add()], Item);
            dataGridView1.AllowUserToAddRows = Alarm_List.AlarmList.Count < TAlarmList_View.MAX_LIGHT_CNT_ALARM;
            label_AlarmCount.Text = Alarm_List.AlarmList.Count.ToString();
        }

        private void ShowRow(DataGridViewRow Row, TAlarm Item)
        {
            Row.Cells[0].Value = Row.Index + 1; // #
            Row.Cells[1].Value = Convert.ToString(Item.Adres, 8); // Адрес (восьмиричный)
            Row.Cells[2].Value = Item.NomBit.ToString();
            Row.Cells[3].Value = Item.FallingEdge == 1;
            Row.Cells[4].Value = Item.Text;
        }

        private void dataGridView1_UserAddedRow(object sender, DataGridViewRowEventArgs e)
        {
            // Mono raises this event when the new row is entered, before the grid holds a row for
            // it; that row's alarm is then made by CellEndEdit.
            if (Alarm_List.AlarmList.Count < dataGridView1.Rows.Count - 1)
            {
                Alarm_List.AddAlarm(0, 0, 0, "");
                SlExp.Modified();
            }
            // As in FormPassword: Mono is still moving into the new row, which goes after that.
            if (Alarm_List.AlarmList.Count == TAlarmList_View.MAX_LIGHT_CNT_ALARM)
                BeginInvoke(new MethodInvoker(delegate {
                    dataGridView1.CurrentCell = dataGridView1.Rows[TAlarmList_View.MAX_LIGHT_CNT_ALARM - 1].Cells[dataGridView1.CurrentCell.ColumnIndex];
                    dataGridView1.AllowUserToAddRows = false;
                }));
            if (dataGridView1.CurrentRow != null)
                dataGridView1.CurrentRow.Cells[0].Value = dataGridView1.CurrentRow.Index + 1; // #
            label_AlarmCount.Text = Alarm_List.AlarmList.Count.ToString();
        }

        /// <summary>
        /// A row deleted by the user takes its alarm along (Mono's Delete key raises no
        /// UserDeletingRow); the new row, and Mono's copy of it while it is edited, have none.
        /// </summary>
        private void dataGridView1_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            int Rows = 0;
            foreach (DataGridViewRow Row in dataGridView1.Rows)
                if (!Row.IsNewRow) Rows++;
            if (Alarm_List.AlarmList.Count <= Rows || e.RowIndex + e.RowCount > Alarm_List.AlarmList.Count)
                return;
            Alarm_List.AlarmList.RemoveRange(e.RowIndex, e.RowCount);
            dataGridView1.AllowUserToAddRows = true;
            foreach (DataGridViewRow Row in dataGridView1.Rows)
                if (!Row.IsNewRow)
                    Row.Cells[0].Value = Row.Index + 1; // #
            label_AlarmCount.Text = Alarm_List.AlarmList.Count.ToString();
            SlExp.Modified();
        }

        /// <summary>
        /// Writes the edited row back; a value that does not parse keeps the stored one.
        /// </summary>
        private void dataGridView1_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewRow Row = dataGridView1.Rows[e.RowIndex];
            // Mono ends the first edit of the new row before the row holds the value: it is
            // written once the grid has made the row.
            if (Row.IsNewRow)
            {
                BeginInvoke(new MethodInvoker(delegate {
                    if (e.RowIndex < dataGridView1.Rows.Count && !dataGridView1.Rows[e.RowIndex].IsNewRow)
                        dataGridView1_CellEndEdit(sender, e);
                }));
                return;
            }
            while (Alarm_List.AlarmList.Count <= e.RowIndex)
                Alarm_List.AddAlarm(0, 0, 0, "");
            label_AlarmCount.Text = Alarm_List.AlarmList.Count.ToString();
            TAlarm Item = (TAlarm)Alarm_List.AlarmList[e.RowIndex];
            try { Item.Adres = Convert.ToUInt32(Convert.ToString(Row.Cells[1].Value), 8); }
            catch (Exception) { }
            try { Item.NomBit = Convert.ToByte(Row.Cells[2].Value); }
            catch (Exception) { }
            Item.FallingEdge = Convert.ToByte(Row.Cells[3].Value);
            // The panel keeps MAX_LIGHT_STR_ALARM bytes of code page 1251.
            Item.Text = TStaticText.Limit(Convert.ToString(Row.Cells[4].Value), TAlarm.MAX_LIGHT_STR_ALARM);
            ShowRow(Row, Item);
            SlExp.Modified();
        }

        private void InitializeComponent()
        {
            this.dataGridView1 = new DataGridView();
            this.label_AlarmCount = new Label();
            Label label1 = new Label();
            Panel panel1 = new Panel();
            DataGridViewCheckBoxColumn ColumnEdge = new DataGridViewCheckBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            // 
            // dataGridView1
            // 
            this.dataGridView1.Columns.Add("ColumnNo", "#");
            this.dataGridView1.Columns.Add("ColumnAdres", "Адрес (8)");
            this.dataGridView1.Columns.Add("ColumnBit", "Бит");
            ColumnEdge.HeaderText = "Задний фронт";
            this.dataGridView1.Columns.Add(ColumnEdge);
            this.dataGridView1.Columns.Add("ColumnText", "Текст");
            this.dataGridView1.Columns[0].ReadOnly = true;
            this.dataGridView1.Columns[0].Width = 30;
            this.dataGridView1.Columns[4].Width = 200;
            ((DataGridViewTextBoxColumn)this.dataGridView1.Columns[4]).MaxInputLength = TAlarm.MAX_LIGHT_STR_ALARM;
            this.dataGridView1.Dock = DockStyle.Fill;
            this.dataGridView1.UserAddedRow += new DataGridViewRowEventHandler(this.dataGridView1_UserAddedRow);
            this.dataGridView1.RowsRemoved += new DataGridViewRowsRemovedEventHandler(this.dataGridView1_RowsRemoved);
            this.dataGridView1.CellEndEdit += new DataGridViewCellEventHandler(this.dataGridView1_CellEndEdit);
            // 
            // panel1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(40, 16);
            label1.Text = "Допустимо аварий " + TAlarmList_View.MAX_LIGHT_CNT_ALARM + ". Введено :";
            this.label_AlarmCount.AutoSize = true;
            this.label_AlarmCount.Location = new System.Drawing.Point(230, 16);
            panel1.Controls.Add(this.label_AlarmCount);
            panel1.Controls.Add(label1);
            panel1.Dock = DockStyle.Top;
            panel1.Height = 44;
            // 
            // FormAlarm
            // 
            this.ClientSize = new System.Drawing.Size(640, 400);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(panel1);
            this.Text = "Аварии";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
        }
    }
}
