/*
 * Lets a user pick a model database file, choose one of its selection sets and flip the start and
 * stop nodes of the links in that set while a progress bar advances. Browse opens the file through
 * a lazily created HydraulicModel. On success it fills the combo box with the model's selection
 * sets and enables Reverse. Reverse hands the chosen set and the progress bar to the model and
 * reports the outcome in the path text box. The model's data source stays open while the form is
 * shown and is closed when the form closes.
 */
namespace WaterObjects.NET.LinkRerverser.Forms
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using Haestad.Domain;
	using Haestad.Support.Support;

	public class FormBatchLinkReverse : Form
	{
		private System.Windows.Forms.Button buttonBrowse;
		private System.Windows.Forms.TextBox textBoxModelPath;
		private System.Windows.Forms.Label labelSelectionSet;
		private System.Windows.Forms.ComboBox comboBoxSelectionSet;
		private System.Windows.Forms.Button buttonReverse;
		private System.Windows.Forms.ProgressBar progressBar1;

		/// <summary>
		/// Created on first use by the hydraulicModel property, and holds the open data source once
		/// a file opens.
		/// </summary>
		private WaterObjects.NET.LinkRerverser.HydraulicModel m_hydraulicModel;
		private string modelFilePath;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public FormBatchLinkReverse()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			InitializeEvents();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormBatchLinkReverse));
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.textBoxModelPath = new System.Windows.Forms.TextBox();
			this.labelSelectionSet = new System.Windows.Forms.Label();
			this.comboBoxSelectionSet = new System.Windows.Forms.ComboBox();
			this.buttonReverse = new System.Windows.Forms.Button();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.SuspendLayout();
			// 
			// buttonBrowse
			// 
			this.buttonBrowse.Location = new System.Drawing.Point(328, 12);
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.Size = new System.Drawing.Size(75, 23);
			this.buttonBrowse.TabIndex = 0;
			this.buttonBrowse.Text = "&Browse";
			this.buttonBrowse.UseVisualStyleBackColor = true;
			// 
			// textBoxModelPath
			// 
			this.textBoxModelPath.Location = new System.Drawing.Point(12, 15);
			this.textBoxModelPath.Name = "textBoxModelPath";
			this.textBoxModelPath.ReadOnly = true;
			this.textBoxModelPath.Size = new System.Drawing.Size(310, 20);
			this.textBoxModelPath.TabIndex = 1;
			this.textBoxModelPath.Text = "-!!-- Make a copy of your model before running --!!-";
			// 
			// labelSelectionSet
			// 
			this.labelSelectionSet.AutoSize = true;
			this.labelSelectionSet.Location = new System.Drawing.Point(12, 47);
			this.labelSelectionSet.Name = "labelSelectionSet";
			this.labelSelectionSet.Size = new System.Drawing.Size(70, 13);
			this.labelSelectionSet.TabIndex = 2;
			this.labelSelectionSet.Text = "Selection Set";
			// 
			// comboBoxSelectionSet
			// 
			this.comboBoxSelectionSet.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSelectionSet.Enabled = false;
			this.comboBoxSelectionSet.FormattingEnabled = true;
			this.comboBoxSelectionSet.Location = new System.Drawing.Point(111, 44);
			this.comboBoxSelectionSet.Name = "comboBoxSelectionSet";
			this.comboBoxSelectionSet.Size = new System.Drawing.Size(211, 21);
			this.comboBoxSelectionSet.TabIndex = 3;
			// 
			// buttonReverse
			// 
			this.buttonReverse.Enabled = false;
			this.buttonReverse.Location = new System.Drawing.Point(328, 41);
			this.buttonReverse.Name = "buttonReverse";
			this.buttonReverse.Size = new System.Drawing.Size(75, 23);
			this.buttonReverse.TabIndex = 4;
			this.buttonReverse.Text = "&Reverse";
			this.buttonReverse.UseVisualStyleBackColor = true;
			// 
			// progressBar1
			// 
			this.progressBar1.Location = new System.Drawing.Point(12, 78);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(391, 23);
			this.progressBar1.TabIndex = 5;
			// 
			// FormBatchLinkReverse
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(415, 113);
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.buttonReverse);
			this.Controls.Add(this.comboBoxSelectionSet);
			this.Controls.Add(this.labelSelectionSet);
			this.Controls.Add(this.textBoxModelPath);
			this.Controls.Add(this.buttonBrowse);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FormBatchLinkReverse";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Link Reverser (for SewerGEMS)";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void InitializeEvents()
		{
			buttonBrowse.Click += new EventHandler(buttonBrowse_Click);
			buttonReverse.Click += new EventHandler(buttonReverse_Click);
			FormClosing += new FormClosingEventHandler(Form_FormClosing);
		}

		/// <summary>
		/// Disables Browse once a model opens, so only one database is loaded per form; on failure
		/// the controls keep their state.
		/// </summary>
		private void OpenModel()
		{
			if( hydraulicModel.Open(modelFilePath) )
			{
				this.buttonBrowse.Enabled = false;
				// With no selection sets there is nothing to reverse.
				this.buttonReverse.Enabled = hydraulicModel.DomainDataSet.SelectionSetManager.Elements().Count > 0;
				this.comboBoxSelectionSet.Enabled = true;
				LoadComboBox();
			}
			else
			{
				MessageBox.Show("Failed to open the hydraulic model", Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		private void LoadComboBox()
		{
			hydraulicModel.LoadSelectionSet(this.comboBoxSelectionSet);
		}

		private bool InitiateLinkReversal()
		{
			// SelectedValue is the ISelectionSet itself, because LoadSelectionSet binds the
			// combo's ValueMember to each entry's Value.
			ISelectionSet selectionSet = (ISelectionSet)comboBoxSelectionSet.SelectedValue; 
			return hydraulicModel.ReverseLinkDirection(selectionSet, this.progressBar1);
		}

		/// <summary>
		/// Lazily creates the model, so Form_FormClosing can run before any file was chosen and get
		/// an instance whose DataSource is null.
		/// </summary>
		private WaterObjects.NET.LinkRerverser.HydraulicModel hydraulicModel
		{
			get
			{
				if(m_hydraulicModel == null)
					m_hydraulicModel = new WaterObjects.NET.LinkRerverser.HydraulicModel();
				return m_hydraulicModel;
			}
		}

		private  void buttonBrowse_Click(object sender, EventArgs e)
		{
			// Disabled while the dialog and the open run, so a second click cannot start another
			// open.
			this.buttonBrowse.Enabled = false;
			OpenFileDialog fileDialog = new OpenFileDialog();

			fileDialog.CheckPathExists = true;
			fileDialog.CheckFileExists = true;
			fileDialog.Title = "Select hydraulic model database file";
			fileDialog.Multiselect = false;
			fileDialog.Filter = "Model Database | *.swg.mdb";
      
			if (fileDialog.ShowDialog() == DialogResult.OK)
			{
				modelFilePath = fileDialog.FileName;
				textBoxModelPath.Text = fileDialog.FileName;
				
				// Lets the text box repaint with the chosen path before the open blocks the UI
				// thread.
				Application.DoEvents();
				
				OpenModel();
			}

			fileDialog.Dispose();
			// Browse comes back after a cancel or a failed open.
			this.buttonBrowse.Enabled = hydraulicModel.DataSource == null;
		}

		private  void buttonReverse_Click(object sender, EventArgs e)
		{
			buttonReverse.Enabled = true;

			if (InitiateLinkReversal())
			{
				this.textBoxModelPath.Text = " - = - = - Import Completed - = - = - ";
			}
			else
			{
				this.textBoxModelPath.Text = " - = - Well, something went wrong - = - ";
			}
		}

		private void Form_FormClosing(object sender, FormClosingEventArgs e)
		{
			if( hydraulicModel.DataSource != null )
				hydraulicModel.DataSource.Close();
		}
	}
}
