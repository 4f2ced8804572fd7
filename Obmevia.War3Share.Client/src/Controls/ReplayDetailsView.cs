/*
 * Hosts a replay's detail panels as pages of one tab control, ten pages in all, each filled by a
 * docked panel. The layout is built by InitializeComponent in the constructor. The tab icons are
 * attached later, when the control loads. LoadIcons depends on the page fields that
 * InitializeComponent has already created.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Obmevia.War3Share.Client.Controls.Panels;
using Obmevia.War3Share.Client.Properties;
using ICSharpCode.SharpZipLib.Zip;

namespace Obmevia.War3Share.Client.Controls {
    /// <summary>
    /// The panels live in private fields, so this class only lays them out and gives no way to feed
    /// them replay data.
    /// </summary>
    public class ReplayDetailsView : UserControl {
        public ReplayDetailsView() {
            InitializeComponent();
        }

        /// <summary>
        /// The icons are added here rather than in the constructor, so the control is fully
        /// constructed and the tab pages already exist when their ImageIndex values are set.
        /// </summary>
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            LoadIcons();
        }

        /// <summary>
        /// Builds a fresh ImageList and gives each tab page the icon at the position where it was
        /// added. Images.Add appends, so the first image is 0, the second is 1, and so on.
        /// Reordering or inserting an Add without renumbering the ImageIndex lines that follow
        /// would put the wrong icon on every later tab.
        /// </summary>
        private void LoadIcons() {
            ImageList list = new ImageList();
            tabControl1.ImageList = list;
            list.Images.Add(Resources.bar);
            pgActions.ImageIndex = 0;
            list.Images.Add(Resources.chart);
            pgAPM.ImageIndex = 1;
            list.Images.Add(Resources.building);
            pgBuilding.ImageIndex = 2;
            list.Images.Add(Resources.chat);
            pgChat.ImageIndex = 3;
            list.Images.Add(Resources.replay);
            pgGeneral.ImageIndex = 4;
            list.Images.Add(Resources.hero);
            pgHero.ImageIndex = 5;
            list.Images.Add(Resources.item);
            pgItem.ImageIndex = 6;
            list.Images.Add(Resources.orders);
            pgOrder.ImageIndex = 7;
            list.Images.Add(Resources.research);
            pgResearch.ImageIndex = 8;
            list.Images.Add(Resources.unit);
            pgUnit.ImageIndex = 9;
        }

        /// <summary>
        /// Releases the designer component container only when called from Dispose rather than from
        /// a finalizer, then lets the base control dispose its child controls.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent() {
            this.tabControl1 = new global::System.Windows.Forms.TabControl();
            this.pgGeneral = new global::System.Windows.Forms.TabPage();
            this.pgChat = new global::System.Windows.Forms.TabPage();
            this.pgHero = new global::System.Windows.Forms.TabPage();
            this.pgItem = new global::System.Windows.Forms.TabPage();
            this.pgUnit = new global::System.Windows.Forms.TabPage();
            this.pgBuilding = new global::System.Windows.Forms.TabPage();
            this.pgResearch = new global::System.Windows.Forms.TabPage();
            this.pgOrder = new global::System.Windows.Forms.TabPage();
            this.pgAPM = new global::System.Windows.Forms.TabPage();
            this.pgActions = new global::System.Windows.Forms.TabPage();
            this.overviewPanel1 = new global::Obmevia.War3Share.Client.Controls.Panels.OverviewPanel();
            this.chatsPanel1 = new global::Obmevia.War3Share.Client.Controls.Panels.ChatsPanel();
            this.heroesPanel1 = new global::Obmevia.War3Share.Client.Controls.Panels.HeroesPanel();
            this.itemsPanel1 = new global::Obmevia.War3Share.Client.Controls.Panels.ItemsPanel();
            this.unitsPanel1 = new global::Obmevia.War3Share.Client.Controls.Panels.UnitsPanel();
            this.buildingsPanel1 = new Obmevia.War3Share.Client.Controls.Panels.BuildingsPanel();
            this.researchesPanel1 = new global::Obmevia.War3Share.Client.Controls.Panels.ResearchesPanel();
            this.buildOrderPanel1 = new global::Obmevia.War3Share.Client.Controls.Panels.BuildOrderPanel();
            this.apmCurvePanel1 = new global::Obmevia.War3Share.Client.Controls.Panels.ApmCurvePanel();
            this.actionTypesPanel1 = new global::Obmevia.War3Share.Client.Controls.Panels.ActionTypesPanel();
            this.tabControl1.SuspendLayout();
            this.pgGeneral.SuspendLayout();
            this.pgChat.SuspendLayout();
            this.pgHero.SuspendLayout();
            this.pgItem.SuspendLayout();
            this.pgUnit.SuspendLayout();
            this.pgBuilding.SuspendLayout();
            this.pgResearch.SuspendLayout();
            this.pgOrder.SuspendLayout();
            this.pgAPM.SuspendLayout();
            this.pgActions.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.pgGeneral);
            this.tabControl1.Controls.Add(this.pgChat);
            this.tabControl1.Controls.Add(this.pgHero);
            this.tabControl1.Controls.Add(this.pgItem);
            this.tabControl1.Controls.Add(this.pgUnit);
            this.tabControl1.Controls.Add(this.pgBuilding);
            this.tabControl1.Controls.Add(this.pgResearch);
            this.tabControl1.Controls.Add(this.pgOrder);
            this.tabControl1.Controls.Add(this.pgAPM);
            this.tabControl1.Controls.Add(this.pgActions);
            this.tabControl1.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new global::System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new global::System.Drawing.Size(575, 380);
            this.tabControl1.TabIndex = 0;
            // 
            // pgGeneral
            // 
            this.pgGeneral.Controls.Add(this.overviewPanel1);
            this.pgGeneral.Location = new global::System.Drawing.Point(4, 21);
            this.pgGeneral.Name = "pgGeneral";
            this.pgGeneral.Padding = new global::System.Windows.Forms.Padding(3);
            this.pgGeneral.Size = new global::System.Drawing.Size(567, 355);
            this.pgGeneral.TabIndex = 0;
            this.pgGeneral.Text = "总体信息";
            this.pgGeneral.UseVisualStyleBackColor = true;
            // 
            // pgChat
            // 
            this.pgChat.Controls.Add(this.chatsPanel1);
            this.pgChat.Location = new global::System.Drawing.Point(4, 21);
            this.pgChat.Name = "pgChat";
            this.pgChat.Size = new global::System.Drawing.Size(567, 355);
            this.pgChat.TabIndex = 8;
            this.pgChat.Text = "聊天";
            this.pgChat.UseVisualStyleBackColor = true;
            // 
            // pgHero
            // 
            this.pgHero.Controls.Add(this.heroesPanel1);
            this.pgHero.Location = new global::System.Drawing.Point(4, 21);
            this.pgHero.Name = "pgHero";
            this.pgHero.Padding = new global::System.Windows.Forms.Padding(3);
            this.pgHero.Size = new global::System.Drawing.Size(567, 355);
            this.pgHero.TabIndex = 1;
            this.pgHero.Text = "英雄";
            this.pgHero.UseVisualStyleBackColor = true;
            // 
            // pgItem
            // 
            this.pgItem.Controls.Add(this.itemsPanel1);
            this.pgItem.Location = new global::System.Drawing.Point(4, 21);
            this.pgItem.Name = "pgItem";
            this.pgItem.Size = new global::System.Drawing.Size(567, 355);
            this.pgItem.TabIndex = 2;
            this.pgItem.Text = "物品";
            this.pgItem.UseVisualStyleBackColor = true;
            // 
            // pgUnit
            // 
            this.pgUnit.Controls.Add(this.unitsPanel1);
            this.pgUnit.Location = new global::System.Drawing.Point(4, 21);
            this.pgUnit.Name = "pgUnit";
            this.pgUnit.Size = new global::System.Drawing.Size(567, 355);
            this.pgUnit.TabIndex = 3;
            this.pgUnit.Text = "兵种";
            this.pgUnit.UseVisualStyleBackColor = true;
            // 
            // pgBuilding
            // 
            this.pgBuilding.Controls.Add(this.buildingsPanel1);
            this.pgBuilding.Location = new global::System.Drawing.Point(4, 21);
            this.pgBuilding.Name = "pgBuilding";
            this.pgBuilding.Size = new global::System.Drawing.Size(567, 355);
            this.pgBuilding.TabIndex = 4;
            this.pgBuilding.Text = "建筑";
            this.pgBuilding.UseVisualStyleBackColor = true;
            // 
            // pgResearch
            // 
            this.pgResearch.Controls.Add(this.researchesPanel1);
            this.pgResearch.Location = new global::System.Drawing.Point(4, 21);
            this.pgResearch.Name = "pgResearch";
            this.pgResearch.Size = new global::System.Drawing.Size(567, 355);
            this.pgResearch.TabIndex = 5;
            this.pgResearch.Text = "科技";
            this.pgResearch.UseVisualStyleBackColor = true;
            // 
            // pgOrder
            // 
            this.pgOrder.Controls.Add(this.buildOrderPanel1);
            this.pgOrder.Location = new global::System.Drawing.Point(4, 21);
            this.pgOrder.Name = "pgOrder";
            this.pgOrder.Size = new global::System.Drawing.Size(567, 355);
            this.pgOrder.TabIndex = 9;
            this.pgOrder.Text = "顺序";
            this.pgOrder.UseVisualStyleBackColor = true;
            // 
            // pgAPM
            // 
            this.pgAPM.Controls.Add(this.apmCurvePanel1);
            this.pgAPM.Location = new global::System.Drawing.Point(4, 21);
            this.pgAPM.Name = "pgAPM";
            this.pgAPM.Size = new global::System.Drawing.Size(567, 355);
            this.pgAPM.TabIndex = 6;
            this.pgAPM.Text = "APM曲线";
            this.pgAPM.UseVisualStyleBackColor = true;
            // 
            // pgActions
            // 
            this.pgActions.Controls.Add(this.actionTypesPanel1);
            this.pgActions.Location = new global::System.Drawing.Point(4, 21);
            this.pgActions.Name = "pgActions";
            this.pgActions.Size = new global::System.Drawing.Size(567, 355);
            this.pgActions.TabIndex = 7;
            this.pgActions.Text = "操作类型";
            this.pgActions.UseVisualStyleBackColor = true;
            // 
            // overviewPanel1
            // 
            this.overviewPanel1.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.overviewPanel1.Location = new global::System.Drawing.Point(3, 3);
            this.overviewPanel1.Name = "overviewPanel1";
            this.overviewPanel1.Size = new global::System.Drawing.Size(561, 349);
            this.overviewPanel1.TabIndex = 0;
            // 
            // chatsPanel1
            // 
            this.chatsPanel1.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.chatsPanel1.Location = new global::System.Drawing.Point(0, 0);
            this.chatsPanel1.Name = "chatsPanel1";
            this.chatsPanel1.Size = new global::System.Drawing.Size(567, 355);
            this.chatsPanel1.TabIndex = 2;
            // 
            // heroesPanel1
            // 
            this.heroesPanel1.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.heroesPanel1.Location = new global::System.Drawing.Point(3, 3);
            this.heroesPanel1.Name = "heroesPanel1";
            this.heroesPanel1.Size = new global::System.Drawing.Size(561, 349);
            this.heroesPanel1.TabIndex = 0;
            // 
            // itemsPanel1
            // 
            this.itemsPanel1.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.itemsPanel1.Location = new global::System.Drawing.Point(0, 0);
            this.itemsPanel1.Name = "itemsPanel1";
            this.itemsPanel1.Size = new global::System.Drawing.Size(567, 355);
            this.itemsPanel1.TabIndex = 0;
            // 
            // unitsPanel1
            // 
            this.unitsPanel1.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.unitsPanel1.Location = new global::System.Drawing.Point(0, 0);
            this.unitsPanel1.Name = "unitsPanel1";
            this.unitsPanel1.Size = new global::System.Drawing.Size(567, 355);
            this.unitsPanel1.TabIndex = 0;
            // 
            // buildingsPanel1
            // 
            this.buildingsPanel1.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.buildingsPanel1.Location = new global::System.Drawing.Point(0, 0);
            this.buildingsPanel1.Name = "buildingsPanel1";
            this.buildingsPanel1.Size = new global::System.Drawing.Size(567, 355);
            this.buildingsPanel1.TabIndex = 0;
            // 
            // researchesPanel1
            // 
            this.researchesPanel1.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.researchesPanel1.Location = new global::System.Drawing.Point(0, 0);
            this.researchesPanel1.Name = "researchesPanel1";
            this.researchesPanel1.Size = new global::System.Drawing.Size(567, 355);
            this.researchesPanel1.TabIndex = 0;
            // 
            // buildOrderPanel1
            // 
            this.buildOrderPanel1.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.buildOrderPanel1.Location = new global::System.Drawing.Point(0, 0);
            this.buildOrderPanel1.Name = "buildOrderPanel1";
            this.buildOrderPanel1.Size = new global::System.Drawing.Size(567, 355);
            this.buildOrderPanel1.TabIndex = 0;
            // 
            // apmCurvePanel1
            // 
            this.apmCurvePanel1.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.apmCurvePanel1.Location = new global::System.Drawing.Point(0, 0);
            this.apmCurvePanel1.Name = "apmCurvePanel1";
            this.apmCurvePanel1.Size = new global::System.Drawing.Size(567, 355);
            this.apmCurvePanel1.TabIndex = 0;
            // 
            // actionTypesPanel1
            // 
            this.actionTypesPanel1.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.actionTypesPanel1.Location = new global::System.Drawing.Point(0, 0);
            this.actionTypesPanel1.Name = "actionTypesPanel1";
            this.actionTypesPanel1.Size = new global::System.Drawing.Size(567, 355);
            this.actionTypesPanel1.TabIndex = 0;
            // 
            // ReplaySelector
            // 
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl1);
            this.Name = "ReplaySelector";
            this.Size = new global::System.Drawing.Size(575, 380);
            this.tabControl1.ResumeLayout(false);
            this.pgGeneral.ResumeLayout(false);
            this.pgChat.ResumeLayout(false);
            this.pgHero.ResumeLayout(false);
            this.pgItem.ResumeLayout(false);
            this.pgUnit.ResumeLayout(false);
            this.pgBuilding.ResumeLayout(false);
            this.pgResearch.ResumeLayout(false);
            this.pgOrder.ResumeLayout(false);
            this.pgAPM.ResumeLayout(false);
            this.pgActions.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Designer container for non-control components, disposed in Dispose when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private global::System.Windows.Forms.TabControl tabControl1;
        private global::System.Windows.Forms.TabPage pgGeneral;
        private global::System.Windows.Forms.TabPage pgHero;
        private global::System.Windows.Forms.TabPage pgItem;
        private global::System.Windows.Forms.TabPage pgUnit;
        private global::System.Windows.Forms.TabPage pgBuilding;
        private global::Obmevia.War3Share.Client.Controls.Panels.OverviewPanel overviewPanel1;
        private global::System.Windows.Forms.TabPage pgChat;
        private global::System.Windows.Forms.TabPage pgResearch;
        private global::System.Windows.Forms.TabPage pgOrder;
        private global::System.Windows.Forms.TabPage pgAPM;
        private global::System.Windows.Forms.TabPage pgActions;
        private global::Obmevia.War3Share.Client.Controls.Panels.ChatsPanel chatsPanel1;
        private global::Obmevia.War3Share.Client.Controls.Panels.HeroesPanel heroesPanel1;
        private global::Obmevia.War3Share.Client.Controls.Panels.ItemsPanel itemsPanel1;
        private global::Obmevia.War3Share.Client.Controls.Panels.UnitsPanel unitsPanel1;
        private global::Obmevia.War3Share.Client.Controls.Panels.BuildingsPanel buildingsPanel1;
        private global::Obmevia.War3Share.Client.Controls.Panels.ResearchesPanel researchesPanel1;
        private global::Obmevia.War3Share.Client.Controls.Panels.BuildOrderPanel buildOrderPanel1;
        private global::Obmevia.War3Share.Client.Controls.Panels.ApmCurvePanel apmCurvePanel1;
        private global::Obmevia.War3Share.Client.Controls.Panels.ActionTypesPanel actionTypesPanel1;
    }
}
