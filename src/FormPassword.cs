/*
 * Edits a project's password table in a docked window whose DataGridView rows stand, by index, for
 * entries of Password_List.PasswordList. The constructor fills one row per entry. It spreads
 * Access_mask bits over checkbox columns and the start and stop pages over combo columns. Grid
 * events then keep the list in step: added rows append entries, deleted rows remove the entry at
 * the same index, and the end of a cell edit packs the whole row back into its entry. Each change
 * to the list is reported through SlExp.Modified(), and SaveChanges writes back the current row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace PPLC_Designer {
    public class FormPassword : WeifenLuo.WinFormsUI.Docking.DockContent {

        /// <summary>
        /// Caps rows through AllowUserToAddRows; label1's text states the limit of 8 on its own, so
        /// both must change together.
        /// </summary>
        private const Int32 MAX_COUNT_PASSWORD = 8;    // Максимальное кол-во паролей (для редактирования).
        private const Int32 MIN_COUNT_PASSWORD = 1;    // Минимальное кол-во паролей (для удаления).
        public Project_Body.TPassword_View Password_List;   // Список паролей.
        Project_Body.TProjectXml ProjectXml;    // Текущий проект.
        /// <summary>
        /// Told through Modified() after each change made to the password list.
        /// </summary>
        PPLC_SolutionExplorer SlExp;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label_PassCount;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column11;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Column2;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Column3;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Column4;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Column5;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Column6;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Column7;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Column8;
        private System.Windows.Forms.DataGridViewComboBoxColumn Column9;
        private System.Windows.Forms.DataGridViewComboBoxColumn Column10;

        public FormPassword(Project_Body.TProjectXml aProjectXml, PPLC_SolutionExplorer aSlExp)
        {
            //=== Объект класса - TProjectXml (активный).
            ProjectXml = PPLC_SolutionExplorer.ProjectXml;
            //=== Объект класса - TPassword.
            Password_List = aProjectXml.Passwords;
            Password_List.Visible = true;
            SlExp = aSlExp;

            // Creates dataGridView1 and the labels, so it must run before the rows are filled
            // below.
            InitializeComponent();
   
            //=== Чтение списка паролей.
            Int32 Idx;
            DataGridViewRow Row;
            foreach(Project_Body.TPasswords Item in Password_List.PasswordList)
            {
                // Rows.Add returns the new row's index, which equals the entry's position in the
                // list, so row i and entry i stay paired; the # column shows that index 1-based.
                Idx = dataGridView1.Rows.Add();
                Row = dataGridView1.Rows[Idx];
                Row.Cells[0].Value = Idx + 1; // #
                Row.Cells[1].Value = Item.Password.ToString(); // Password
                //=== Чтение маски прав доступа (AccessMask).
                Row.Cells[2].Value = (Item.Access_mask & 1u) != 0; // TIME
                // Bits 0 to 5 feed columns 2 to 7 and bit 15 feeds column 8; a mask of 0x8003
                // checks TIME, EVENT and ALOG_I.
                Row.Cells[3].Value = ((Item.Access_mask >> 1) & 1u) != 0; // EVENT
                Row.Cells[4].Value = ((Item.Access_mask >> 2) & 1u) != 0; // PAGE
                Row.Cells[5].Value = ((Item.Access_mask >> 3) & 1u) != 0; // MENU
                Row.Cells[6].Value = ((Item.Access_mask >> 4) & 1u) != 0; // CONF
                Row.Cells[7].Value = ((Item.Access_mask >> 5) & 1u) != 0; // EXIT
                Row.Cells[8].Value = ((Item.Access_mask >> 15) & 1u) != 0; // AlOGI
                //=== Окончательно прочитали AccessMask.
                
                Row.Cells[9].Value = Item.StartPage.ToString(); 
                // Pages are shown as text, the form in which the combo columns hold their items
                // "0" to "20".
                Row.Cells[10].Value = Item.StopPage.ToString(); 
            }
            //=== Вывод кол-ва введенных паролей.
            label_PassCount.Text = Password_List.PasswordList.Count.ToString();
            // Read passwords may be deleted, and no more added than allowed.
            dataGridView1.AllowUserToAddRows = Password_List.PasswordList.Count < MAX_COUNT_PASSWORD;
            dataGridView1.AllowUserToDeleteRows = Password_List.PasswordList.Count >= MIN_COUNT_PASSWORD;

        }


        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        /// <summary>
        /// Appends an entry only when the grid has more data rows than the list: Rows.Count
        /// includes the new-row placeholder, so with 3 entries and a row just started the grid
        /// holds 5 rows, and 3 &lt; 4 adds the fourth entry.
        /// </summary>
        private void dataGridView1_UserAddedRow(object sender, DataGridViewRowEventArgs e)
        {
            // A fresh entry is appended to match the grid's new last row, keeping indexes aligned.
            // Mono raises this event when the new row is entered, before the grid holds a row for
            // it; that row's entry is made by CellEndEdit.
            if (Password_List.PasswordList.Count < dataGridView1.Rows.Count - 1)
            {
                Password_List.PasswordList.Add(new Project_Body.TPasswords()); // Добавить "пустую" строку.
                SlExp.Modified();
            }
            // A row now exists, so deleting is allowed again.
            dataGridView1.AllowUserToDeleteRows = true; // Разрешить удаление строки .
            //=== Запрет на добавление строки.
            if(Password_List.PasswordList.Count == MAX_COUNT_PASSWORD){
                // Mono raises this event while it moves into the new row, which it still edits:
                // the row goes once the move is done and the last entry is current again.
                BeginInvoke(new MethodInvoker(delegate {
                    // Keeps the column the user was in while moving to index 7, the last allowed
                    // row.
                    dataGridView1.CurrentCell = dataGridView1.Rows[MAX_COUNT_PASSWORD - 1].Cells[dataGridView1.CurrentCell.ColumnIndex];
                    dataGridView1.AllowUserToAddRows = false;
                }));
            }
            //=== Номер новой строки.
            dataGridView1.CurrentRow.Cells[0].Value = dataGridView1.CurrentRow.Index + 1;
            //=== Вывод кол-ва введенных паролей.
            label_PassCount.Text = Password_List.PasswordList.Count.ToString();
        }

        /// <summary>
        /// Runs before the grid removes the row, so e.Row.Index still points at the matching list
        /// entry. The count test comes before RemoveAt: a count of 1 means this deletion empties
        /// the list, so deleting is switched off.
        /// </summary>
        private void dataGridView1_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            dataGridView1.AllowUserToAddRows = true; // Разрешить добавление строки.
            //=== Запрет на удаление строки.
            if(Password_List.PasswordList.Count == MIN_COUNT_PASSWORD){
                dataGridView1.AllowUserToDeleteRows = false; // Запретить удаление строки.
            }
            // The entry of the row being deleted goes, whichever row is current.
            Password_List.PasswordList.RemoveAt(e.Row.Index); // Найти запись в списке и удалить.
            label_PassCount.Text = Password_List.PasswordList.Count.ToString(); // Вывод кол-ва введенных паролей.
            SlExp.Modified();
        }

        /// <summary>
        /// Renumbers the # column from 1 in display order after a removal; it reads neither
        /// argument, so RowsRemoved calls it with null.
        /// </summary>
        private void dataGridView1_UserDeletedRow(object sender, DataGridViewRowEventArgs e)
        {
            Int32 n = 1;
            foreach(DataGridViewRow Row in dataGridView1.Rows){
                Row.Cells[0].Value = n; // #
                ++n;
            }
        }

        /// <summary>
        /// Mono's Delete key removes the row without UserDeletingRow: its entry is removed here.
        /// The new row, and Mono's copy of it while it is edited, have none.
        /// </summary>
        private void dataGridView1_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            // Counts data rows only, leaving out the placeholder new row.
            int Rows = 0;
            foreach (DataGridViewRow Row in dataGridView1.Rows)
                if (!Row.IsNewRow) Rows++;
            // Removes entries only when the list is longer than the grid, which is not the case
            // once UserDeletingRow has removed the entry, so one deletion never removes two
            // entries; the range test keeps RemoveRange inside the list. Example: with 4 entries,
            // the Delete key removes row 2, the grid keeps 3 rows, and RemoveRange(2, 1) follows.
            if (Password_List.PasswordList.Count > Rows && e.RowIndex + e.RowCount <= Password_List.PasswordList.Count)
            {
                Password_List.PasswordList.RemoveRange(e.RowIndex, e.RowCount);
                dataGridView1.AllowUserToAddRows = true;
                label_PassCount.Text = Password_List.PasswordList.Count.ToString();
                dataGridView1_UserDeletedRow(sender, null);
                SlExp.Modified();
            }
        }

        private void dataGridView1_SelectionChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Re-reads the entire row, not just the edited cell, into its list entry; e is null when
        /// SaveChanges calls it, and then the current row is used.
        /// </summary>
        private void dataGridView1_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {

            if( dataGridView1.CurrentRow != null )
            {
                int i = e != null ? e.RowIndex : dataGridView1.CurrentRow.Index;
                // Mono ends the first edit of the new row before the row holds the value: it is
                // written once the grid has made the row.
                if (dataGridView1.Rows[i].IsNewRow)
                {
                    BeginInvoke(new MethodInvoker(delegate {
                        // The row may have gone meanwhile, so it must still exist and no longer be
                        // the new row before the retry.
                        if (i < dataGridView1.Rows.Count && !dataGridView1.Rows[i].IsNewRow)
                            dataGridView1_CellEndEdit(sender, e);
                    }));
                    return;
                }
                // Pads the list with empty entries so index i exists; editing row 5 while 3
                // entries exist adds three, at indexes 3, 4 and 5.
                while (Password_List.PasswordList.Count <= i)
                    Password_List.PasswordList.Add(new Project_Body.TPasswords());
                label_PassCount.Text = Password_List.PasswordList.Count.ToString();
                Project_Body.TPasswords Item = (Project_Body.TPasswords)Password_List.PasswordList[i];
                Item.Password = Convert.ToString( dataGridView1.Rows[i].Cells[1].Value ); // Password
                Item.Access_mask = 0; // Обнуляем перед считыванием.
                // Convert.ToUInt32 gives 1 for a checked cell, whether it holds true or "1", and 0
                // for false, "0" or an unset cell, so each cell sets one bit; the shifts mirror
                // the constructor's.
                Item.Access_mask |= Convert.ToUInt32(dataGridView1.Rows[i].Cells[ 2].Value) ; // TIME
                Item.Access_mask |= Convert.ToUInt32(dataGridView1.Rows[i].Cells[ 3].Value) << 1 ; // EVENT
                Item.Access_mask |= Convert.ToUInt32(dataGridView1.Rows[i].Cells[ 4].Value) << 2 ; // PAGE
                Item.Access_mask |= Convert.ToUInt32(dataGridView1.Rows[i].Cells[ 5].Value) << 3 ; // MENU
                Item.Access_mask |= Convert.ToUInt32(dataGridView1.Rows[i].Cells[ 6].Value) << 4 ; // CONF
                Item.Access_mask |= Convert.ToUInt32(dataGridView1.Rows[i].Cells[ 7].Value) << 5 ; // EXIT
                Item.Access_mask |= Convert.ToUInt32(dataGridView1.Rows[i].Cells[ 8].Value) << 15; // ALOGI
                // The combo items keep pages in 0 to 20, within the byte range; an empty cell
                // gives 0.
                Item.StartPage = Convert.ToByte(dataGridView1.Rows[i].Cells[9].Value); // Со страницы
                Item.StopPage = Convert.ToByte(dataGridView1.Rows[i].Cells[10].Value); // По страницу
                SlExp.Modified();
            }
        }

        public void SaveChanges()
        {
            dataGridView1_CellEndEdit(null, null); // Сохранение изменений (последних)
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Column order sets the cell indexes used throughout: 0 is #, 1 the password, 2 to 8 the
        /// access checkboxes, 9 and 10 the start and stop pages; the grid events handled above are
        /// wired here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPassword));
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label_PassCount = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.Column11 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Column4 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Column5 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Column6 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Column7 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Column8 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Column9 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.Column10 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column11,
            this.Column1,
            this.Column2,
            this.Column3,
            this.Column4,
            this.Column5,
            this.Column6,
            this.Column7,
            this.Column8,
            this.Column9,
            this.Column10});
            this.dataGridView1.DataBindings.Add(new System.Windows.Forms.Binding("GridColor", global::PPLC_Designer.Properties.Settings.Default, "MyAppSet", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.dataGridView1.GridColor = global::PPLC_Designer.Properties.Settings.Default.MyAppSet;
            this.dataGridView1.Location = new System.Drawing.Point(12, 106);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.Size = new System.Drawing.Size(707, 211);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.UserAddedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.dataGridView1_UserAddedRow);
            this.dataGridView1.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.dataGridView1_UserDeletingRow);
            this.dataGridView1.UserDeletedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.dataGridView1_UserDeletedRow);
            this.dataGridView1.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.dataGridView1_RowsRemoved);
            this.dataGridView1.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellEndEdit);
            this.dataGridView1.SelectionChanged += new System.EventHandler(this.dataGridView1_SelectionChanged);
            this.dataGridView1.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellContentClick);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label_PassCount);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(829, 100);
            this.panel1.TabIndex = 1;
            // 
            // label_PassCount
            // 
            this.label_PassCount.AutoSize = true;
            this.label_PassCount.Location = new System.Drawing.Point(219, 68);
            this.label_PassCount.Name = "label_PassCount";
            this.label_PassCount.Size = new System.Drawing.Size(13, 13);
            this.label_PassCount.TabIndex = 1;
            this.label_PassCount.Text = "0";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(40, 68);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(173, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Допустимо паролей 8. Введено :";
            // 
            // panel2
            // 
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 383);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(829, 100);
            this.panel2.TabIndex = 2;
            // 
            // Column11
            // 
            this.Column11.HeaderText = "#";
            this.Column11.Name = "Column11";
            this.Column11.ReadOnly = true;
            this.Column11.Width = 20;
            // 
            // Column1
            // 
            this.Column1.HeaderText = "Пароль";
            this.Column1.Name = "Column1";
            this.Column1.ToolTipText = "Числовое значение - до 10 цифр";
            this.Column1.Width = 70;
            // 
            // Column2
            // 
            this.Column2.FalseValue = "0";
            this.Column2.HeaderText = "TIME";
            this.Column2.IndeterminateValue = "0";
            this.Column2.Name = "Column2";
            this.Column2.ToolTipText = "Право на изменение системного времяни";
            this.Column2.TrueValue = "1";
            this.Column2.Width = 50;
            // 
            // Column3
            // 
            this.Column3.FalseValue = "0";
            this.Column3.HeaderText = "EVENT";
            this.Column3.IndeterminateValue = "0";
            this.Column3.Name = "Column3";
            this.Column3.ToolTipText = "Право на подтверждение аварийных сообщений";
            this.Column3.TrueValue = "1";
            this.Column3.Width = 50;
            // 
            // Column4
            // 
            this.Column4.FalseValue = "0";
            this.Column4.HeaderText = "PAGE";
            this.Column4.IndeterminateValue = "0";
            this.Column4.Name = "Column4";
            this.Column4.TrueValue = "1";
            this.Column4.Width = 50;
            // 
            // Column5
            // 
            this.Column5.FalseValue = "0";
            this.Column5.HeaderText = "MENU";
            this.Column5.IndeterminateValue = "0";
            this.Column5.Name = "Column5";
            this.Column5.ToolTipText = "Доступ к системному меню";
            this.Column5.TrueValue = "1";
            this.Column5.Width = 50;
            // 
            // Column6
            // 
            this.Column6.FalseValue = "0";
            this.Column6.HeaderText = "CONF";
            this.Column6.IndeterminateValue = "0";
            this.Column6.Name = "Column6";
            this.Column6.ToolTipText = "Доступ к режиму загрузки технологических программ";
            this.Column6.TrueValue = "1";
            this.Column6.Width = 50;
            // 
            // Column7
            // 
            this.Column7.FalseValue = "0";
            this.Column7.HeaderText = "ALOG_O";
            this.Column7.IndeterminateValue = "0";
            this.Column7.Name = "Column7";
            this.Column7.ToolTipText = "Автоматический выход из системы (& из & - кроме пароля ALOGI)";
            this.Column7.TrueValue = "1";
            this.Column7.Width = 50;
            // 
            // Column8
            // 
            this.Column8.FalseValue = "0";
            this.Column8.HeaderText = "ALOG_I";
            this.Column8.IndeterminateValue = "0";
            this.Column8.Name = "Column8";
            this.Column8.ToolTipText = "Автоматический вход в систему (1 из &)";
            this.Column8.TrueValue = "1";
            this.Column8.Width = 70;
            // 
            // Column9
            // 
            this.Column9.HeaderText = "Со страницы";
            this.Column9.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9",
            "10",
            "11",
            "12",
            "13",
            "14",
            "15",
            "16",
            "17",
            "18",
            "19",
            "20"});
            this.Column9.Name = "Column9";
            this.Column9.ToolTipText = "Пароль действует со страницы ";
            // 
            // Column10
            // 
            this.Column10.HeaderText = "По страницу";
            this.Column10.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9",
            "10",
            "11",
            "12",
            "13",
            "14",
            "15",
            "16",
            "17",
            "18",
            "19",
            "20"});
            this.Column10.Name = "Column10";
            this.Column10.ToolTipText = "Пароль действует по страницу включительно";
            // 
            // FormPassword
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(829, 483);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.dataGridView1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormPassword";
            this.Text = "Пароли";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
