/*
 * Lets the user toggle promotions on a calculated cart. Discounts currently applied are listed in
 * one checked list, and rule exclusions already on the cart in another. Checked discounts are
 * turned into rules and sent as an add-exclusions command, and checked exclusions are sent back as
 * a remove command, both through the service's CartResource. CurrentCart must be set before the
 * form loads, because Load and both commands read it. A successful command sets DialogResult to
 * OK, which closes a modal dialog; a failed one shows a message and leaves the form open.
 * ItemCheck handlers keep each group's buttons enabled in step with the number of checked items.
 */
using System;
using System.Windows.Forms;
using lorlaVel.Connectors.LoyaltyEngine;
using System.Threading.Tasks;
using System.Linq;

namespace vellaRen
{
    public class ExcludePromotions : Form
    {
        private ILoyaltyService _service;
        private System.ComponentModel.IContainer components;
        private CheckedListBox currentPromos;
        private GroupBox groupBox1;
        private Button bSelectNoneCurrent;
        private Button bSelectAllCurrent;
        private Button bExclude;
        private GroupBox groupBox2;
        private Button bSelectNoneExclude;
        private Button bSelectAllExclude;
        private Button bInclude;
        private CheckedListBox excludedPromos;
        private Button bClose;
        /// <summary>
        /// Supplies the lists in Load and the cart Uid for both commands; it must be set before the
        /// form is shown.
        /// </summary>
        public CalculatedCart CurrentCart { get; set; }
        public ExcludePromotions(ILoyaltyService service)
        {
            _service = service;
            InitializeComponent();
        }

        private void ExcludePromotions_Load(object sender, EventArgs e)
        {
            currentPromos.BeginUpdate();
            currentPromos.FormattingEnabled = true;
            currentPromos.Items.Clear();
            // The list holds the CartDiscount objects themselves, and their text comes from
            // currentPromos_Format.
            foreach(CartDiscount item in CurrentCart.LoyaltySummary.AppliedDiscounts)
            {
                currentPromos.Items.Add(item);
            }
            currentPromos.EndUpdate();
            // Select All starts enabled only when there is something to check; the other buttons
            // stay disabled as the designer set them.
            bSelectAllCurrent.Enabled = currentPromos.Items.Count > 0;
            excludedPromos.FormattingEnabled = true;
            excludedPromos.BeginUpdate();
            foreach(Rule item in CurrentCart.LoyaltySummary.RuleExclusions)
            {
                excludedPromos.Items.Add(item);
            }
            excludedPromos.EndUpdate();
            bSelectAllExclude.Enabled = excludedPromos.Items.Count > 0;
        }

        /// <summary>
        /// Shows "Name (Code)" when both are present, for example "Spring" and "SP10" give "Spring
        /// (SP10)". Otherwise it shows whichever one is present, or "Unknown Rule" for a blank or
        /// non-discount item.
        /// </summary>
        private void currentPromos_Format(object sender, ListControlConvertEventArgs e)
        {
            CartDiscount item = e.ListItem as CartDiscount;
            if(item == null)
            {
                e.Value = "Unknown Rule";
                return;
            }
            bool hasName = !string.IsNullOrWhiteSpace(item.Name);
            bool hasCode = !string.IsNullOrWhiteSpace(item.Code);
            
            if(hasName && hasCode)
            {
                e.Value = item.Name + " (" + item.Code + ")";
            }
            else if (hasName)
            {
                e.Value = item.Name;
            }
            else if (hasCode)
            {
                e.Value = item.Code;
            }
            else
            {
                e.Value = "Unknown Rule";
            }
        }

        private async void bExclude_Click(object sender, EventArgs e)
        {
            // Each checked discount becomes a Rule whose Uid is the discount's RuleUid, which ties
            // the exclusion to the rule behind the discount.
            var itemsToExclude = currentPromos.CheckedItems
                .Cast<CartDiscount>()
                .Select(d =>
                {
                    return new Rule
                    {
                        Code = d.Code,
                        Name = d.Name,
                        Uid = d.RuleUid
                    };
                })
                .ToList();
            // With nothing checked, the dialog closes as OK without calling the service.
            if (itemsToExclude.Count == 0)
            {
                //Nothing to do here
                DialogResult = DialogResult.OK;
                return;
            }
            await AddExclusionsToCartAsync(itemsToExclude);
        }

        private async Task AddExclusionsToCartAsync(System.Collections.Generic.List<Rule> rules)
        {
            try
            {
                // Each command gets a fresh Uid, so a repeated click sends a distinct command.
                var command = new AddRuleExclusionsCommand
                {
                    Uid = Guid.NewGuid(),
                    CartUid = CurrentCart.Cart.Uid,
                    Rules = rules
                };
                await _service.CartResource.AddRuleExclusionsAsync(command);
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unable to add exclusions. " + ex.Message);
            }
        }

        private void bSelectAllCurrent_Click(object sender, EventArgs e)
        {
            SetAllCheckedListItems(currentPromos, CheckState.Checked);
        }

        private void bSelectNoneCurrent_Click(object sender, EventArgs e)
        {
            SetAllCheckedListItems(currentPromos, CheckState.Unchecked);
        }

        /// <summary>
        /// Makes the Enter key trigger Exclude while this list has focus.
        /// </summary>
        private void currentPromos_Enter(object sender, EventArgs e)
        {
            AcceptButton = bExclude;
        }

        /// <summary>
        /// ItemCheck fires before the check state changes, so CheckedItems still holds the old
        /// count and the ±1 gives the new one. For example, with 3 items and 2 checked, checking
        /// the third gives 3, which disables Select All (3 &lt; 3 is false) and keeps Exclude
        /// enabled.
        /// </summary>
        private void currentPromos_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            int totalChecked = currentPromos.CheckedItems.Count
                + (e.NewValue == CheckState.Checked ? 1 : -1);
            bExclude.Enabled = totalChecked > 0;
            bSelectNoneCurrent.Enabled = totalChecked > 0;
            bSelectAllCurrent.Enabled = totalChecked < currentPromos.Items.Count;
        }

        /// <summary>
        /// Uses the same display rules as currentPromos_Format, applied to Rule items.
        /// </summary>
        private void excludedPromos_Format(object sender, ListControlConvertEventArgs e)
        {
            Rule item = e.ListItem as Rule;
            if (item == null)
            {
                e.Value = "Unknown Rule";
                return;
            }
            bool hasName = !string.IsNullOrWhiteSpace(item.Name);
            bool hasCode = !string.IsNullOrWhiteSpace(item.Code);

            if (hasName && hasCode)
            {
                e.Value = item.Name + " (" + item.Code + ")";
            }
            else if (hasName)
            {
                e.Value = item.Name;
            }
            else if (hasCode)
            {
                e.Value = item.Code;
            }
            else
            {
                e.Value = "Unknown Rule";
            }
        }

        private async void bInclude_Click(object sender, EventArgs e)
        {
            await RemoveExclusionsAsync();
        }

        private async Task RemoveExclusionsAsync()
        {
            try
            {
                // The checked Rule objects are sent back exactly as they were listed in Load.
                var command = new RemoveRuleExclusionsCommand
                {
                    Uid = Guid.NewGuid(),
                    CartUid = CurrentCart.Cart.Uid,
                    Rules = excludedPromos.CheckedItems
                        .Cast<Rule>()
                        .ToList()
                };
                await _service.CartResource.RemoveRuleExclusionAsync(command);
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unable to clear exclusions. " + ex.Message);
            }
        }

        private void bSelectAllExclude_Click(object sender, EventArgs e)
        {
            SetAllCheckedListItems(excludedPromos, CheckState.Checked);
        }

        private void bSelectNoneExclude_Click(object sender, EventArgs e)
        {
            SetAllCheckedListItems(excludedPromos, CheckState.Unchecked);
        }

        /// <summary>
        /// Each change raises ItemCheck, so the buttons update as items are set. Focus then moves
        /// back to the list, which raises Enter and restores that group's AcceptButton.
        /// </summary>
        private void SetAllCheckedListItems(CheckedListBox listBox, CheckState state)
        {
            for(int i = 0; i < listBox.Items.Count; ++i)
            {
                listBox.SetItemCheckState(i, state);
            }
            listBox.Focus();
        }

        /// <summary>
        /// Makes the Enter key trigger Include while this list has focus.
        /// </summary>
        private void excludedPromos_Enter(object sender, EventArgs e)
        {
            AcceptButton = bInclude;
        }

        /// <summary>
        /// Uses the same before-change count arithmetic as currentPromos_ItemCheck, applied to the
        /// exclusions list.
        /// </summary>
        private void excludedPromos_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            int totalChecked = excludedPromos.CheckedItems.Count
                + (e.NewValue == CheckState.Checked ? 1 : -1);
            bInclude.Enabled = totalChecked > 0;
            bSelectNoneExclude.Enabled = totalChecked > 0;
            bSelectAllExclude.Enabled = totalChecked < excludedPromos.Items.Count;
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
        /// Exclude, Include and both Select None buttons start disabled until items are checked.
        /// Close carries DialogResult.Cancel, so it dismisses a modal dialog without a click
        /// handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.currentPromos = new System.Windows.Forms.CheckedListBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.bSelectNoneCurrent = new System.Windows.Forms.Button();
            this.bSelectAllCurrent = new System.Windows.Forms.Button();
            this.bExclude = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.bSelectNoneExclude = new System.Windows.Forms.Button();
            this.bSelectAllExclude = new System.Windows.Forms.Button();
            this.bInclude = new System.Windows.Forms.Button();
            this.excludedPromos = new System.Windows.Forms.CheckedListBox();
            this.bClose = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // currentPromos
            // 
            this.currentPromos.FormattingEnabled = true;
            this.currentPromos.Location = new System.Drawing.Point(17, 19);
            this.currentPromos.Name = "currentPromos";
            this.currentPromos.Size = new System.Drawing.Size(230, 94);
            this.currentPromos.TabIndex = 0;
            this.currentPromos.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.currentPromos_ItemCheck);
            this.currentPromos.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.currentPromos_Format);
            this.currentPromos.Enter += new System.EventHandler(this.currentPromos_Enter);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.bSelectNoneCurrent);
            this.groupBox1.Controls.Add(this.bSelectAllCurrent);
            this.groupBox1.Controls.Add(this.bExclude);
            this.groupBox1.Controls.Add(this.currentPromos);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(338, 123);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Current Promotions";
            // 
            // bSelectNoneCurrent
            // 
            this.bSelectNoneCurrent.Location = new System.Drawing.Point(253, 82);
            this.bSelectNoneCurrent.Name = "bSelectNoneCurrent";
            this.bSelectNoneCurrent.Size = new System.Drawing.Size(75, 23);
            this.bSelectNoneCurrent.TabIndex = 3;
            this.bSelectNoneCurrent.Text = "Select None";
            this.bSelectNoneCurrent.UseVisualStyleBackColor = true;
            this.bSelectNoneCurrent.Click += new System.EventHandler(this.bSelectNoneCurrent_Click);
            this.bSelectNoneCurrent.Enabled = false;
            // 
            // bSelectAllCurrent
            // 
            this.bSelectAllCurrent.Location = new System.Drawing.Point(253, 53);
            this.bSelectAllCurrent.Name = "bSelectAllCurrent";
            this.bSelectAllCurrent.Size = new System.Drawing.Size(75, 23);
            this.bSelectAllCurrent.TabIndex = 2;
            this.bSelectAllCurrent.Text = "Select All";
            this.bSelectAllCurrent.UseVisualStyleBackColor = true;
            this.bSelectAllCurrent.Click += new System.EventHandler(this.bSelectAllCurrent_Click);
            // 
            // bExclude
            // 
            this.bExclude.Location = new System.Drawing.Point(253, 24);
            this.bExclude.Name = "bExclude";
            this.bExclude.Size = new System.Drawing.Size(75, 23);
            this.bExclude.TabIndex = 1;
            this.bExclude.Text = "Exclude";
            this.bExclude.UseVisualStyleBackColor = true;
            this.bExclude.Click += new System.EventHandler(this.bExclude_Click);
            this.bExclude.Enabled = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.bSelectNoneExclude);
            this.groupBox2.Controls.Add(this.bSelectAllExclude);
            this.groupBox2.Controls.Add(this.bInclude);
            this.groupBox2.Controls.Add(this.excludedPromos);
            this.groupBox2.Location = new System.Drawing.Point(12, 141);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(338, 123);
            this.groupBox2.TabIndex = 4;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Excluded Promotions";
            // 
            // bSelectNoneExclude
            // 
            this.bSelectNoneExclude.Location = new System.Drawing.Point(253, 82);
            this.bSelectNoneExclude.Name = "bSelectNoneExclude";
            this.bSelectNoneExclude.Size = new System.Drawing.Size(75, 23);
            this.bSelectNoneExclude.TabIndex = 3;
            this.bSelectNoneExclude.Text = "Select None";
            this.bSelectNoneExclude.UseVisualStyleBackColor = true;
            this.bSelectNoneExclude.Click += new System.EventHandler(this.bSelectNoneExclude_Click);
            this.bSelectNoneExclude.Enabled = false;
            // 
            // bSelectAllExclude
            // 
            this.bSelectAllExclude.Location = new System.Drawing.Point(253, 53);
            this.bSelectAllExclude.Name = "bSelectAllExclude";
            this.bSelectAllExclude.Size = new System.Drawing.Size(75, 23);
            this.bSelectAllExclude.TabIndex = 2;
            this.bSelectAllExclude.Text = "Select All";
            this.bSelectAllExclude.UseVisualStyleBackColor = true;
            this.bSelectAllExclude.Click += new System.EventHandler(this.bSelectAllExclude_Click);
            this.bSelectAllExclude.Enabled = false;
            // 
            // bInclude
            // 
            this.bInclude.Location = new System.Drawing.Point(253, 24);
            this.bInclude.Name = "bInclude";
            this.bInclude.Size = new System.Drawing.Size(75, 23);
            this.bInclude.TabIndex = 1;
            this.bInclude.Text = "Include";
            this.bInclude.UseVisualStyleBackColor = true;
            this.bInclude.Click += new System.EventHandler(this.bInclude_Click);
            this.bInclude.Enabled = false;
            // 
            // excludedPromos
            // 
            this.excludedPromos.FormattingEnabled = true;
            this.excludedPromos.Location = new System.Drawing.Point(17, 19);
            this.excludedPromos.Name = "excludedPromos";
            this.excludedPromos.Size = new System.Drawing.Size(230, 94);
            this.excludedPromos.TabIndex = 0;
            this.excludedPromos.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.excludedPromos_ItemCheck);
            this.excludedPromos.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.excludedPromos_Format);
            this.excludedPromos.Enter += new System.EventHandler(this.excludedPromos_Enter);
            // 
            // bClose
            // 
            this.bClose.Location = new System.Drawing.Point(137, 271);
            this.bClose.Name = "bClose";
            this.bClose.Size = new System.Drawing.Size(82, 26);
            this.bClose.TabIndex = 5;
            this.bClose.Text = "Close";
            this.bClose.UseVisualStyleBackColor = true;
            this.bClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            // 
            // ExcludePromotions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(374, 309);
            this.Controls.Add(this.bClose);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "ExcludePromotions";
            this.Text = "Exclude Promotions";
            this.Load += new System.EventHandler(this.ExcludePromotions_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
