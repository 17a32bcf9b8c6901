/*
 * Gathers the options for a multiple contrast: which factor level acts as the control, how the
 * multiple tests are adjusted, and the significance level. The caller fills the control levels
 * through SetData before showing the dialog. Load fills the adjustment names from NStat and picks
 * the first. After the dialog closes, the caller reads ControlLevelIndex, Adjustment and
 * SignificantLevel.
 */
namespace ZALTERO.GUI.ArrayViewerHelper
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using ZALTERO.Collections;
    using ZALTERO.Statistics;

    /// <summary>
    /// Dialog used to specify multiple contrast options
    /// </summary>
    public class ArrayVariableStarOptionDialog : StandardDialog
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// Filled from the factor's levels in SetData. Its selected index is what ControlLevelIndex
        /// returns.
        /// </summary>
        private System.Windows.Forms.ComboBox CB_ControlLevel;
        /// <summary>
        /// Filled at Load with the adjustment names from NStat, and Adjustment maps the chosen text
        /// back to its type.
        /// </summary>
        private System.Windows.Forms.ComboBox CB_Adjustment;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown NUD_SLevel;

        /// <summary>
        /// Get the control group index
        /// </summary>
        public int ControlLevelIndex
        {
            get
            {
                // The index follows the order of factor.Levels as passed to SetData, and is -1 if
                // nothing is selected.
                return this.CB_ControlLevel.SelectedIndex;
            }
        }

        /// <summary>
        /// Converts the spinner's decimal value to double, so the default 0.05m reads as 0.05.
        /// </summary>
        public double SignificantLevel
        {
            get
            {
                // Range 0 to 1 in 0.01 steps, shown to three decimals, with a default of 0.05.
                return (double)NUD_SLevel.Value;
            }
        }
        /// <summary>
        /// Get the adjustment type for pairwise comparison
        /// </summary>
        public MultiTestAdjustmentType Adjustment
        {
            get
            {
                // The item text is mapped back through NStat, so the list must hold the names from
                // NStat.MultiTestAdjustmentTypes. Before Load selects an item, SelectedItem is
                // null and ToString throws.
                return NStat.GetAdjustmentType(CB_Adjustment.SelectedItem.ToString());
            }
        }

        /// <summary>
        /// Call before showing the dialog. It replaces the control level items, then preselects the
        /// given level or the first one.
        /// </summary>
        public void SetData(Factor factor, object selectedItem)
        {
            UIFunctions.SetItems(CB_ControlLevel, factor.Levels);
            // A null choice falls back to the first level, which needs the factor to have at least
            // one level.
            if (selectedItem != null)
                CB_ControlLevel.SelectedItem = selectedItem;
            else
                CB_ControlLevel.SelectedIndex = 0;
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Initialize the multiple contrast option dialog
        /// </summary>
        public ArrayVariableStarOptionDialog()
        {
            this.InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.CB_ControlLevel = new System.Windows.Forms.ComboBox();
            this.CB_Adjustment = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.NUD_SLevel = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.NUD_SLevel)).BeginInit();
            this.SuspendLayout();
            // 
            // B_OK
            // 
            this.B_OK.Location = new System.Drawing.Point(40, 117);
            this.B_OK.Name = "B_OK";
            // 
            // B_Cancel
            // 
            this.B_Cancel.Location = new System.Drawing.Point(144, 117);
            this.B_Cancel.Name = "B_Cancel";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(16, 16);
            this.label1.Name = "label1";
            this.label1.TabIndex = 1;
            this.label1.Text = "Control level";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(16, 50);
            this.label2.Name = "label2";
            this.label2.TabIndex = 1;
            this.label2.Text = "Adjustment";
            // 
            // CB_ControlLevel
            // 
            this.CB_ControlLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CB_ControlLevel.Location = new System.Drawing.Point(120, 12);
            this.CB_ControlLevel.Name = "CB_ControlLevel";
            this.CB_ControlLevel.Size = new System.Drawing.Size(121, 21);
            this.CB_ControlLevel.TabIndex = 2;
            // 
            // CB_Adjustment
            // 
            this.CB_Adjustment.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CB_Adjustment.Location = new System.Drawing.Point(120, 46);
            this.CB_Adjustment.Name = "CB_Adjustment";
            this.CB_Adjustment.Size = new System.Drawing.Size(121, 21);
            this.CB_Adjustment.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(16, 81);
            this.label3.Name = "label3";
            this.label3.TabIndex = 1;
            this.label3.Text = "Significant level";
            // 
            // NUD_SLevel
            // 
            this.NUD_SLevel.DecimalPlaces = 3;
            this.NUD_SLevel.Increment = new System.Decimal(new int[] {
                                                                         1,
                                                                         0,
                                                                         0,
                                                                         131072});
            this.NUD_SLevel.Location = new System.Drawing.Point(120, 80);
            this.NUD_SLevel.Maximum = new System.Decimal(new int[] {
                                                                       1,
                                                                       0,
                                                                       0,
                                                                       0});
            this.NUD_SLevel.Name = "NUD_SLevel";
            this.NUD_SLevel.TabIndex = 3;
            this.NUD_SLevel.Value = new System.Decimal(new int[] {
                                                                     5,
                                                                     0,
                                                                     0,
                                                                     131072});
            // 
            // ArrayVariableStarOptionDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(258, 152);
            this.Controls.Add(this.NUD_SLevel);
            this.Controls.Add(this.CB_ControlLevel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.CB_Adjustment);
            this.Controls.Add(this.label3);
            this.Name = "ArrayVariableStarOptionDialog";
            this.Text = "Multiple Contrast Option";
            this.Load += new System.EventHandler(this.ArrayVariableStarOptionDialog_Load);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.CB_Adjustment, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.CB_ControlLevel, 0);
            this.Controls.SetChildIndex(this.NUD_SLevel, 0);
            this.Controls.SetChildIndex(this.B_Cancel, 0);
            this.Controls.SetChildIndex(this.B_OK, 0);
            ((System.ComponentModel.ISupportInitialize)(this.NUD_SLevel)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private void ArrayVariableStarOptionDialog_Load(object sender, System.EventArgs e)
        {
            // Filled at Load rather than in the constructor, so Adjustment can only be read once
            // the form has loaded.
            UIFunctions.SetItems(CB_Adjustment, NStat.MultiTestAdjustmentTypes);
            // The first adjustment name is the default, which needs the list to hold at least one
            // entry.
            CB_Adjustment.SelectedIndex = 0;
        }
    }
}
