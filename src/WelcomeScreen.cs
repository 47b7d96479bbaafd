/*
 * Startup dialog where the player picks a video adapter, fullscreen or windowed play and a display
 * mode, then builds PresentParameters from those choices and starts MainWindow. Main shows this
 * dialog only when Config asks for it. The constructor lists adapters before modes because
 * ListModes reads the adapter selection. ModesList and ModesDataList are filled together, so a
 * combo index also indexes the matching mode object.
 */
using System;
using System.Drawing;
using Microsoft.DirectX.Direct3D;

namespace YASG
{
	/// <summary>
	/// WelcomeScreen - стартовый диалог, с выбором видеорежима и настройками
	/// </summary>
	public class WelcomeScreen : System.Windows.Forms.Form
	{
		// Лист с режимами
		private System.Windows.Forms.ComboBox ModesList;
		// CheckBox  "Полноэкранный режим"
		private System.Windows.Forms.CheckBox Fullscreen;
		// Label, с надписью "Вас приветствует YASG"
		private System.Windows.Forms.Label WelcomeLabel;
		// LinkLabel, с надписью о разработчике
		private System.Windows.Forms.LinkLabel ByJalratra;
		// Кнопка-запуск игры
		private System.Windows.Forms.Button GoSopwith;
		// Лист с устройствами
		private System.Windows.Forms.ComboBox AdaptersList;
		// Label, с надписью "Видеоадаптер:"
		private System.Windows.Forms.Label AdaptersLabel;
		// Label, с надписью "Режим:"
		private System.Windows.Forms.Label ModesLabel;
		
		// Служебные переменные
		// Лист с параметрами из которых был заполнен ModesList
		private System.Collections.ArrayList ModesDataList;


		private System.ComponentModel.Container components = null;
		
		public WelcomeScreen()
		{
			// Обязательный для конструктора Windows.Forms. (Не удалять!)
			InitializeComponent();
			
			// The adapter handler is attached before the lists are filled, so when the adapter
			// list is enabled, ListAdapters selecting index 0 already triggers ListModes once.
			SetHandlers();
			
			ListAdapters();
			ListModes();
		}

		/// <summary>
		/// Освободить все использованные ресурсы.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					{
						components.Dispose();
					}
			}
			base.Dispose( disposing );
		}


		#region Конструктор формы сгенерированный Microsoft's VS.NET
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WelcomeScreen));
			this.ModesList = new System.Windows.Forms.ComboBox();
			this.Fullscreen = new System.Windows.Forms.CheckBox();
			this.ModesLabel = new System.Windows.Forms.Label();
			this.WelcomeLabel = new System.Windows.Forms.Label();
			this.ByJalratra = new System.Windows.Forms.LinkLabel();
			this.GoSopwith = new System.Windows.Forms.Button();
			this.AdaptersLabel = new System.Windows.Forms.Label();
			this.AdaptersList = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// ModesList
			// 
			this.ModesList.AccessibleDescription = resources.GetString("ModesList.AccessibleDescription");
			this.ModesList.AccessibleName = resources.GetString("ModesList.AccessibleName");
			this.ModesList.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ModesList.Anchor")));
			this.ModesList.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ModesList.BackgroundImage")));
			this.ModesList.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ModesList.Dock")));
			this.ModesList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ModesList.Enabled = ((bool)(resources.GetObject("ModesList.Enabled")));
			this.ModesList.Font = ((System.Drawing.Font)(resources.GetObject("ModesList.Font")));
			this.ModesList.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ModesList.ImeMode")));
			this.ModesList.IntegralHeight = ((bool)(resources.GetObject("ModesList.IntegralHeight")));
			this.ModesList.ItemHeight = ((int)(resources.GetObject("ModesList.ItemHeight")));
			this.ModesList.Location = ((System.Drawing.Point)(resources.GetObject("ModesList.Location")));
			this.ModesList.MaxDropDownItems = ((int)(resources.GetObject("ModesList.MaxDropDownItems")));
			this.ModesList.MaxLength = ((int)(resources.GetObject("ModesList.MaxLength")));
			this.ModesList.Name = "ModesList";
			this.ModesList.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ModesList.RightToLeft")));
			this.ModesList.Size = ((System.Drawing.Size)(resources.GetObject("ModesList.Size")));
			this.ModesList.TabIndex = ((int)(resources.GetObject("ModesList.TabIndex")));
			this.ModesList.Text = resources.GetString("ModesList.Text");
			this.ModesList.Visible = ((bool)(resources.GetObject("ModesList.Visible")));
			// 
			// Fullscreen
			// 
			this.Fullscreen.AccessibleDescription = resources.GetString("Fullscreen.AccessibleDescription");
			this.Fullscreen.AccessibleName = resources.GetString("Fullscreen.AccessibleName");
			this.Fullscreen.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("Fullscreen.Anchor")));
			this.Fullscreen.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("Fullscreen.Appearance")));
			this.Fullscreen.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("Fullscreen.BackgroundImage")));
			this.Fullscreen.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("Fullscreen.CheckAlign")));
			this.Fullscreen.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("Fullscreen.Dock")));
			this.Fullscreen.Enabled = ((bool)(resources.GetObject("Fullscreen.Enabled")));
			this.Fullscreen.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("Fullscreen.FlatStyle")));
			this.Fullscreen.Font = ((System.Drawing.Font)(resources.GetObject("Fullscreen.Font")));
			this.Fullscreen.Image = ((System.Drawing.Image)(resources.GetObject("Fullscreen.Image")));
			this.Fullscreen.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("Fullscreen.ImageAlign")));
			this.Fullscreen.ImageIndex = ((int)(resources.GetObject("Fullscreen.ImageIndex")));
			this.Fullscreen.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("Fullscreen.ImeMode")));
			this.Fullscreen.Location = ((System.Drawing.Point)(resources.GetObject("Fullscreen.Location")));
			this.Fullscreen.Name = "Fullscreen";
			this.Fullscreen.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("Fullscreen.RightToLeft")));
			this.Fullscreen.Size = ((System.Drawing.Size)(resources.GetObject("Fullscreen.Size")));
			this.Fullscreen.TabIndex = ((int)(resources.GetObject("Fullscreen.TabIndex")));
			this.Fullscreen.Text = resources.GetString("Fullscreen.Text");
			this.Fullscreen.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("Fullscreen.TextAlign")));
			this.Fullscreen.Visible = ((bool)(resources.GetObject("Fullscreen.Visible")));
			this.Fullscreen.CheckedChanged += new System.EventHandler(this.Fullscreen_CheckedChanged);
			// 
			// ModesLabel
			// 
			this.ModesLabel.AccessibleDescription = resources.GetString("ModesLabel.AccessibleDescription");
			this.ModesLabel.AccessibleName = resources.GetString("ModesLabel.AccessibleName");
			this.ModesLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ModesLabel.Anchor")));
			this.ModesLabel.AutoSize = ((bool)(resources.GetObject("ModesLabel.AutoSize")));
			this.ModesLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ModesLabel.Dock")));
			this.ModesLabel.Enabled = ((bool)(resources.GetObject("ModesLabel.Enabled")));
			this.ModesLabel.Font = ((System.Drawing.Font)(resources.GetObject("ModesLabel.Font")));
			this.ModesLabel.Image = ((System.Drawing.Image)(resources.GetObject("ModesLabel.Image")));
			this.ModesLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ModesLabel.ImageAlign")));
			this.ModesLabel.ImageIndex = ((int)(resources.GetObject("ModesLabel.ImageIndex")));
			this.ModesLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ModesLabel.ImeMode")));
			this.ModesLabel.Location = ((System.Drawing.Point)(resources.GetObject("ModesLabel.Location")));
			this.ModesLabel.Name = "ModesLabel";
			this.ModesLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ModesLabel.RightToLeft")));
			this.ModesLabel.Size = ((System.Drawing.Size)(resources.GetObject("ModesLabel.Size")));
			this.ModesLabel.TabIndex = ((int)(resources.GetObject("ModesLabel.TabIndex")));
			this.ModesLabel.Text = resources.GetString("ModesLabel.Text");
			this.ModesLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ModesLabel.TextAlign")));
			this.ModesLabel.Visible = ((bool)(resources.GetObject("ModesLabel.Visible")));
			// 
			// WelcomeLabel
			// 
			this.WelcomeLabel.AccessibleDescription = resources.GetString("WelcomeLabel.AccessibleDescription");
			this.WelcomeLabel.AccessibleName = resources.GetString("WelcomeLabel.AccessibleName");
			this.WelcomeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("WelcomeLabel.Anchor")));
			this.WelcomeLabel.AutoSize = ((bool)(resources.GetObject("WelcomeLabel.AutoSize")));
			this.WelcomeLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("WelcomeLabel.Dock")));
			this.WelcomeLabel.Enabled = ((bool)(resources.GetObject("WelcomeLabel.Enabled")));
			this.WelcomeLabel.Font = ((System.Drawing.Font)(resources.GetObject("WelcomeLabel.Font")));
			this.WelcomeLabel.Image = ((System.Drawing.Image)(resources.GetObject("WelcomeLabel.Image")));
			this.WelcomeLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("WelcomeLabel.ImageAlign")));
			this.WelcomeLabel.ImageIndex = ((int)(resources.GetObject("WelcomeLabel.ImageIndex")));
			this.WelcomeLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("WelcomeLabel.ImeMode")));
			this.WelcomeLabel.Location = ((System.Drawing.Point)(resources.GetObject("WelcomeLabel.Location")));
			this.WelcomeLabel.Name = "WelcomeLabel";
			this.WelcomeLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("WelcomeLabel.RightToLeft")));
			this.WelcomeLabel.Size = ((System.Drawing.Size)(resources.GetObject("WelcomeLabel.Size")));
			this.WelcomeLabel.TabIndex = ((int)(resources.GetObject("WelcomeLabel.TabIndex")));
			this.WelcomeLabel.Text = resources.GetString("WelcomeLabel.Text");
			this.WelcomeLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("WelcomeLabel.TextAlign")));
			this.WelcomeLabel.Visible = ((bool)(resources.GetObject("WelcomeLabel.Visible")));
			// 
			// ByJalratra
			// 
			this.ByJalratra.AccessibleDescription = resources.GetString("ByJalratra.AccessibleDescription");
			this.ByJalratra.AccessibleName = resources.GetString("ByJalratra.AccessibleName");
			this.ByJalratra.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ByJalratra.Anchor")));
			this.ByJalratra.AutoSize = ((bool)(resources.GetObject("ByJalratra.AutoSize")));
			this.ByJalratra.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ByJalratra.Dock")));
			this.ByJalratra.Enabled = ((bool)(resources.GetObject("ByJalratra.Enabled")));
			this.ByJalratra.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ByJalratra.Font = ((System.Drawing.Font)(resources.GetObject("ByJalratra.Font")));
			this.ByJalratra.Image = ((System.Drawing.Image)(resources.GetObject("ByJalratra.Image")));
			this.ByJalratra.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ByJalratra.ImageAlign")));
			this.ByJalratra.ImageIndex = ((int)(resources.GetObject("ByJalratra.ImageIndex")));
			this.ByJalratra.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ByJalratra.ImeMode")));
			this.ByJalratra.LinkArea = ((System.Windows.Forms.LinkArea)(resources.GetObject("ByJalratra.LinkArea")));
			this.ByJalratra.Location = ((System.Drawing.Point)(resources.GetObject("ByJalratra.Location")));
			this.ByJalratra.Name = "ByJalratra";
			this.ByJalratra.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ByJalratra.RightToLeft")));
			this.ByJalratra.Size = ((System.Drawing.Size)(resources.GetObject("ByJalratra.Size")));
			this.ByJalratra.TabIndex = ((int)(resources.GetObject("ByJalratra.TabIndex")));
			this.ByJalratra.TabStop = true;
			this.ByJalratra.Text = resources.GetString("ByJalratra.Text");
			this.ByJalratra.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ByJalratra.TextAlign")));
			this.ByJalratra.Visible = ((bool)(resources.GetObject("ByJalratra.Visible")));
			this.ByJalratra.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ByJalratra_LinkClicked);
			// 
			// GoSopwith
			// 
			this.GoSopwith.AccessibleDescription = resources.GetString("GoSopwith.AccessibleDescription");
			this.GoSopwith.AccessibleName = resources.GetString("GoSopwith.AccessibleName");
			this.GoSopwith.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("GoSopwith.Anchor")));
			this.GoSopwith.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("GoSopwith.BackgroundImage")));
			this.GoSopwith.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("GoSopwith.Dock")));
			this.GoSopwith.Enabled = ((bool)(resources.GetObject("GoSopwith.Enabled")));
			this.GoSopwith.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("GoSopwith.FlatStyle")));
			this.GoSopwith.Font = ((System.Drawing.Font)(resources.GetObject("GoSopwith.Font")));
			this.GoSopwith.Image = ((System.Drawing.Image)(resources.GetObject("GoSopwith.Image")));
			this.GoSopwith.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("GoSopwith.ImageAlign")));
			this.GoSopwith.ImageIndex = ((int)(resources.GetObject("GoSopwith.ImageIndex")));
			this.GoSopwith.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("GoSopwith.ImeMode")));
			this.GoSopwith.Location = ((System.Drawing.Point)(resources.GetObject("GoSopwith.Location")));
			this.GoSopwith.Name = "GoSopwith";
			this.GoSopwith.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("GoSopwith.RightToLeft")));
			this.GoSopwith.Size = ((System.Drawing.Size)(resources.GetObject("GoSopwith.Size")));
			this.GoSopwith.TabIndex = ((int)(resources.GetObject("GoSopwith.TabIndex")));
			this.GoSopwith.Text = resources.GetString("GoSopwith.Text");
			this.GoSopwith.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("GoSopwith.TextAlign")));
			this.GoSopwith.Visible = ((bool)(resources.GetObject("GoSopwith.Visible")));
			this.GoSopwith.Click += new System.EventHandler(this.GoSopwith_Click);
			// 
			// AdaptersLabel
			// 
			this.AdaptersLabel.AccessibleDescription = resources.GetString("AdaptersLabel.AccessibleDescription");
			this.AdaptersLabel.AccessibleName = resources.GetString("AdaptersLabel.AccessibleName");
			this.AdaptersLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("AdaptersLabel.Anchor")));
			this.AdaptersLabel.AutoSize = ((bool)(resources.GetObject("AdaptersLabel.AutoSize")));
			this.AdaptersLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("AdaptersLabel.Dock")));
			this.AdaptersLabel.Enabled = ((bool)(resources.GetObject("AdaptersLabel.Enabled")));
			this.AdaptersLabel.Font = ((System.Drawing.Font)(resources.GetObject("AdaptersLabel.Font")));
			this.AdaptersLabel.Image = ((System.Drawing.Image)(resources.GetObject("AdaptersLabel.Image")));
			this.AdaptersLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("AdaptersLabel.ImageAlign")));
			this.AdaptersLabel.ImageIndex = ((int)(resources.GetObject("AdaptersLabel.ImageIndex")));
			this.AdaptersLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("AdaptersLabel.ImeMode")));
			this.AdaptersLabel.Location = ((System.Drawing.Point)(resources.GetObject("AdaptersLabel.Location")));
			this.AdaptersLabel.Name = "AdaptersLabel";
			this.AdaptersLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("AdaptersLabel.RightToLeft")));
			this.AdaptersLabel.Size = ((System.Drawing.Size)(resources.GetObject("AdaptersLabel.Size")));
			this.AdaptersLabel.TabIndex = ((int)(resources.GetObject("AdaptersLabel.TabIndex")));
			this.AdaptersLabel.Text = resources.GetString("AdaptersLabel.Text");
			this.AdaptersLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("AdaptersLabel.TextAlign")));
			this.AdaptersLabel.Visible = ((bool)(resources.GetObject("AdaptersLabel.Visible")));
			// 
			// AdaptersList
			// 
			this.AdaptersList.AccessibleDescription = resources.GetString("AdaptersList.AccessibleDescription");
			this.AdaptersList.AccessibleName = resources.GetString("AdaptersList.AccessibleName");
			this.AdaptersList.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("AdaptersList.Anchor")));
			this.AdaptersList.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("AdaptersList.BackgroundImage")));
			this.AdaptersList.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("AdaptersList.Dock")));
			this.AdaptersList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.AdaptersList.Enabled = ((bool)(resources.GetObject("AdaptersList.Enabled")));
			this.AdaptersList.Font = ((System.Drawing.Font)(resources.GetObject("AdaptersList.Font")));
			this.AdaptersList.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("AdaptersList.ImeMode")));
			this.AdaptersList.IntegralHeight = ((bool)(resources.GetObject("AdaptersList.IntegralHeight")));
			this.AdaptersList.ItemHeight = ((int)(resources.GetObject("AdaptersList.ItemHeight")));
			this.AdaptersList.Location = ((System.Drawing.Point)(resources.GetObject("AdaptersList.Location")));
			this.AdaptersList.MaxDropDownItems = ((int)(resources.GetObject("AdaptersList.MaxDropDownItems")));
			this.AdaptersList.MaxLength = ((int)(resources.GetObject("AdaptersList.MaxLength")));
			this.AdaptersList.Name = "AdaptersList";
			this.AdaptersList.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("AdaptersList.RightToLeft")));
			this.AdaptersList.Size = ((System.Drawing.Size)(resources.GetObject("AdaptersList.Size")));
			this.AdaptersList.TabIndex = ((int)(resources.GetObject("AdaptersList.TabIndex")));
			this.AdaptersList.Text = resources.GetString("AdaptersList.Text");
			this.AdaptersList.Visible = ((bool)(resources.GetObject("AdaptersList.Visible")));
			// 
			// WelcomeScreen
			// 
			this.AcceptButton = this.GoSopwith;
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.AdaptersLabel);
			this.Controls.Add(this.AdaptersList);
			this.Controls.Add(this.GoSopwith);
			this.Controls.Add(this.ByJalratra);
			this.Controls.Add(this.WelcomeLabel);
			this.Controls.Add(this.ModesLabel);
			this.Controls.Add(this.Fullscreen);
			this.Controls.Add(this.ModesList);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "WelcomeScreen";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Главная точка входа в приложение.
		/// </summary>
		[STAThread]
		static void Main()
		{
			try
			{
				// When the dialog is turned off, the game starts at once with default parameters
				// on adapter 0.
				if (Config.ShowWelcomeScreen)
				{
					System.Windows.Forms.Application.Run(new WelcomeScreen());
				}
				else
				{
					System.Windows.Forms.Application.Run(new MainWindow(Config.DefaultParams(), 0));
				}
			}
			catch (ObjectDisposedException)
			{
				// Было закрыто окно и попытались что-то сделать с игрой, но она уже закрыта
				// Не страшно, просто не ругаемся
			}
		}

		void SetHandlers()
		{
			AdaptersList.SelectedIndexChanged += new System.EventHandler(AdaptersList_SelectedIndexChanged);
		}

		/// <summary>
		/// Составление списка видеоадаптеров
		/// </summary>
		void ListAdapters()
		{
			// The adapter list is enabled only while Fullscreen is checked (see
			// Fullscreen_CheckedChanged), so in windowed mode it stays empty with no selection.
			if (AdaptersList.Enabled)
			{
				AdaptersList.Items.Clear();
				foreach (AdapterInformation ai in Manager.Adapters)
				{
					AdaptersList.Items.Add(ai.Information.Description);
				}
				AdaptersList.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Составление списка режимов
		/// </summary>
		void ListModes()
		{
			ModesList.Items.Clear();
			// A new parallel list is built on every refill, keeping entry i aligned with combo
			// item i for GoSopwith_Click.
			ModesDataList = new System.Collections.ArrayList();

			if (Fullscreen.Checked)
			{
				foreach (DisplayMode dm in Manager.Adapters[AdaptersList.SelectedIndex].SupportedDisplayModes)
				{
                    // Проверяем глубину экрана
					if (Config.BitFormat(dm.Format) != 0)
					{
						// Only modes whose format gives a nonzero bit depth are shown, and each
						// one is stored in the same position as its label.
						ModesList.Items.Add(String.Format("{0}x{1} @{2} бит {3} Гц", dm.Width, dm.Height, Config.BitFormat(dm.Format), dm.RefreshRate));
						ModesDataList.Add(dm);
					}
				}
				// The default pick scales with the list length: for example, 20 modes gives 20 / 5
				// + 1 = 5, the sixth item.
				ModesList.SelectedIndex = ModesList.Items.Count / 5 + 1;
			}
			else
			{
				// Windowed play offers three fixed client sizes, stored as Size rather than
				// DisplayMode, and index 2 (800x400) is preselected.
				Size[] Formats = { new Size(320, 240), new Size(400, 300), new Size(800, 400) };
				foreach (System.Drawing.Size format in Formats)
				{
					ModesList.Items.Add(String.Format("{0}x{1}", format.Width, format.Height));
					ModesDataList.Add(format);
				}
				ModesList.SelectedIndex = 2;
			}
		}

		private void GoSopwith_Click(object sender, System.EventArgs e)
		{
			Hide();
			
			// Берём параметры по умолчанию
			PresentParameters p = Config.DefaultParams();
			
			int AdapterNum;
			
			if (Fullscreen.Checked == true)
			{
				// Параметры для полноэкранного режима
				DisplayMode dm = (DisplayMode)ModesDataList[ModesList.SelectedIndex];
				// The windowed defaults are replaced with the chosen mode's format and size and a
				// single back buffer.
				p.Windowed = false;
				p.BackBufferFormat = dm.Format;				
				p.BackBufferCount = 1;
				p.BackBufferWidth = dm.Width;
				p.BackBufferHeight = dm.Height;
				
				AdapterNum = AdaptersList.SelectedIndex;
				
				new MainWindow(p, AdapterNum);
			}
			else
			{
				// По умолчанию уже загружены параметры для оконного режима
				AdapterNum = 0;

				// Windowed play always uses adapter 0 and passes the chosen Size as an extra
				// argument.
				new MainWindow(p, AdapterNum, (System.Drawing.Size)ModesDataList[ModesList.SelectedIndex]);
			}
			// Disposal comes last, after every control and ModesDataList have been read.
			Dispose();
		}

		// Listener для AdaptersList
		private void AdaptersList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Проверяем какие режимы поддерживает видеоадаптер
			ListModes();
		}

		private void ByJalratra_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process JalratraSite = new System.Diagnostics.Process();
			JalratraSite.StartInfo.FileName = "http://developer.example";
			JalratraSite.Start();
		}

		// Listener для CheckBox
		private void Fullscreen_CheckedChanged(object sender, System.EventArgs e)
		{
			if (Fullscreen.Checked == true)
			{
				AdaptersList.Enabled = true;
				AdaptersLabel.Enabled = true;
			}
			else
			{
				AdaptersList.Enabled = false;
				AdaptersLabel.Enabled = false;
				// After the adapter list is disabled, ListAdapters skips the refill, and ListModes
				// takes the windowed branch, which never reads the cleared index.
				AdaptersList.SelectedIndex = -1;
			}

			ListAdapters();
			ListModes();
		}
	}
}
