/*
 * Reads the candidate folders from the shared Form_main when the dialog loads, lists each one
 * already checked, and writes the user's choice back to that same object, so form has to be set
 * before the dialog loads. The confirmed flag is how FormClosed tells an OK close from Cancel,
 * Escape or the close box, since each of these ends in Close.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace ToolConnect
{
    /// <summary>
    /// Lists the experiments found under the chosen folder and lets the user confirm which to
    /// analyse. OK leaves the checked folders in form.experiments and their count in
    /// form.number_experiments; Cancel or closing sets form.not_confirm_experiment_selection.
    /// </summary>
    public class Select_experiments : Form
    {
        public Form_main form;
        private CheckedListBox checkedListBox1;
        private Button button1;
        private Button button2;
        private bool confirmed = false;

        public Select_experiments()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.checkedListBox1 = new CheckedListBox();
            this.button1 = new Button();
            this.button2 = new Button();
            this.SuspendLayout();
            this.checkedListBox1.CheckOnClick = true;
            this.checkedListBox1.Location = new System.Drawing.Point(12, 12);
            this.checkedListBox1.Name = "checkedListBox1";
            this.checkedListBox1.Size = new System.Drawing.Size(460, 244);
            this.button1.Location = new System.Drawing.Point(316, 266);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 28);
            this.button1.Text = "OK";
            this.button1.Click += new EventHandler(this.button1_Click);
            this.button2.Location = new System.Drawing.Point(397, 266);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 28);
            this.button2.Text = "Cancel";
            this.button2.Click += new EventHandler(this.button2_Click);
            this.AcceptButton = this.button1;
            this.CancelButton = this.button2;
            this.ClientSize = new System.Drawing.Size(484, 306);
            this.Controls.Add(this.checkedListBox1);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button2);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Select_experiments";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Select the experiments to analyze";
            this.Load += new EventHandler(this.Select_experiments_Load);
            this.FormClosed += new FormClosedEventHandler(this.Select_experiments_FormClosed);
            this.ResumeLayout(false);
        }

        private void Select_experiments_Load(object sender, EventArgs e)
        {
            for (int i = 0; i < form.number_experiments; i++)
                checkedListBox1.Items.Add(form.experiments[i], true);
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // An empty selection keeps the dialog open instead of handing back zero experiments.
            if (checkedListBox1.CheckedItems.Count == 0) {
                MessageBox.Show("Select at least one experiment", "No experiment selected", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            form.experiments = checkedListBox1.CheckedItems.Cast<string>().ToArray();
            form.number_experiments = form.experiments.Length;
            // Close raises FormClosed before it returns, so the flag must be set first or an OK
            // would also count as a refusal.
            confirmed = true;
            Close();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void Select_experiments_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (!confirmed)
                form.not_confirm_experiment_selection = 1;
        }
    }
}
