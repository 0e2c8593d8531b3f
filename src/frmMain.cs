using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;


namespace BeldaNex
{
	/// <summary>
	/// Main form of the client: a Connection tab, a Local tab and a Remote tab. Both list views
	/// hold their paths in parallel arrays indexed by list position, so any change to item order
	/// must keep those arrays aligned.
	/// </summary>
	public class frmMain : System.Windows.Forms.Form
	{

		#region Global Variables and Constants
		private clsInputPanel mInputPanel = new clsInputPanel();
		/// <summary>
		/// Parallel to lvwLocal items: folder paths first, then file entries stored as
		/// "path##length" so the upload size can be read back later.
		/// </summary>
		private ArrayList  mFileArray = new ArrayList();
		/// <summary>
		/// The remote lists are rebuilt by updateRemoteListView. Folders are shown first, then
		/// links, then files, and index arithmetic elsewhere depends on that order.
		/// </summary>
		private ArrayList mRemoteDirArray = new ArrayList();
		private ArrayList mRemoteFileArray = new ArrayList();
		private ArrayList mRemoteLinkArray = new ArrayList();
		/// <summary>
		/// Parsed listing entries in raw server order, not in display order.
		/// </summary>
		private ArrayList mListArray = new ArrayList();
		private ArrayList mFtpHostArray = new ArrayList();
		private clsFtpConnection mFtp = new clsFtpConnection();

		/// <summary>
		/// Set when a saved host is picked from the combo, so connecting with it does not append a
		/// duplicate saved host.
		/// </summary>
		private bool mComboUsed = false;

		/// <summary>
		/// Counts every recursiveDownload call and is never reset, so only the very first download
		/// recursion sees a value below 2.
		/// </summary>
		private int mRecursionCount = 0;
		/// <summary>
		/// Counts the recursiveUpload calls of one folder upload; only its first call takes the
		/// top-level branch.
		/// </summary>
		private int mRecUpCount = 0;

		private string mServerType="";
		
		/// <summary>
		/// Path separator; a lone separator also means the local root.
		/// </summary>
		private static readonly string cmRootFolders = System.IO.Path.DirectorySeparatorChar.ToString();
		private const string cmFileName    = "RemoteHosts.rhf";
		#endregion

		#region Windows Form Designer generated code
		private System.Windows.Forms.ImageList imgIcons;
		private System.Windows.Forms.TabControl tbcFTP;
		private System.Windows.Forms.TabPage tbpLocal;
		private System.Windows.Forms.TabPage tbpRemote;
		private System.Windows.Forms.TabPage tbpConnection;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox txtUserName;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox txtPort;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.ListView lvwLocal;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ListView lvwRemote;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.MenuItem mnuAbout;
		private System.Windows.Forms.ImageList imgListToolBar;
		private System.Windows.Forms.Button cmdDisconnect;
		private System.Windows.Forms.Button cmdConnect;
		private System.Windows.Forms.Button cmdLocalUp;
		private System.Windows.Forms.Label lblRemotePath;
		private System.Windows.Forms.Label lblLocalPath;
		private System.Windows.Forms.ContextMenu ctxLocal;
		private System.Windows.Forms.ContextMenu ctxRemote;
		private System.Windows.Forms.MenuItem mnuLocalUpload;
		private System.Windows.Forms.MenuItem mnuLocalDelete;
		private System.Windows.Forms.MenuItem mnuRemoteDownload;
		private System.Windows.Forms.MenuItem mnuRemoteMkd;
		private System.Windows.Forms.MenuItem mnuRemoteDelete;
		private System.Windows.Forms.MenuItem mnuLocalMkd;
		private System.Windows.Forms.MenuItem mnuLocalRename;
		private System.Windows.Forms.MenuItem mnuRemoteRename;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtRemoteHost;
		private System.Windows.Forms.ComboBox cboRemoteHost;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Timer tmrCheck;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label lblCurrentRemotePath;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label lblCurrentLocalPath;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		/// <summary>
		/// Static so the static setStatus can reach it without a form instance.
		/// </summary>
		private static System.Windows.Forms.ListBox lstStatus = new System.Windows.Forms.ListBox();
		private System.Windows.Forms.Panel pnlProgress;
		private System.Windows.Forms.Label lblFile;
		private System.Windows.Forms.Label lblProgress;
		/// <summary>
		/// Static so the static setProgress can update it while a transfer is running.
		/// </summary>
		private static System.Windows.Forms.ProgressBar pgbProgress = new ProgressBar();
		private System.Windows.Forms.ToolBar toolBar;
		private System.Windows.Forms.ToolBarButton tlbConnect;
		private System.Windows.Forms.ToolBarButton tlbDisconnect;
		private System.Windows.Forms.ToolBarButton tlbUpDir;
		private System.Windows.Forms.ToolBarButton tlbAbout;
		private System.Windows.Forms.Button cmdRemoteUp;
		private System.Windows.Forms.Label lblConnected;
		private System.Windows.Forms.PictureBox picRect;
		private System.Windows.Forms.MenuItem mnuRemoteChmod;
		
		public frmMain()
		{
			InitializeComponent();
			this.pnlProgress.Visible = false;

			// Paints a white box with a black border as the progress panel background. The border
			// is drawn at width-1 and height-1 so it stays inside the bitmap.
			Bitmap progressPanel = new System.Drawing.Bitmap(this.pnlProgress.Width,this.pnlProgress.Height);
			Graphics g = System.Drawing.Graphics.FromImage(progressPanel);
			Pen borderPen = new Pen(Color.Black);
			g.FillRectangle(new SolidBrush(Color.White),0,0,progressPanel.Width,progressPanel.Height);
			g.DrawRectangle(borderPen,0,0,this.pnlProgress.Width-1,this.pnlProgress.Height-1);
			this.picRect.Image = progressPanel;
			this.picRect.SendToBack();

			this.lblFile.BringToFront();
			this.lblProgress.BringToFront();
			pgbProgress.BringToFront();

			pgbProgress.Minimum = 0;
			pgbProgress.Maximum = 100;
			pgbProgress.Value = pgbProgress.Minimum;
			this.lblRemotePath.Text = "NOT CONNECTED";
			this.lblCurrentRemotePath.Text = "NOT CONNECTED";
			this.lblConnected.ForeColor = Color.Red;
			this.lblConnected.Text = "Not Connected";
			this.cmdDisconnect.Enabled = false;
			this.tlbDisconnect.Enabled = false;
			this.tlbUpDir.Enabled = false;
			this.cmdRemoteUp.Enabled = false;
			this.mnuLocalUpload.Enabled = false;
			this.lvwRemote.Enabled = false;

			// Starts browsing at the local root, then loads the saved hosts into the combo.
			loadFiles(cmRootFolders);
			this.fileOpen();
		}

		static void Main() 
		{
			Application.Run(new frmMain());
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmMain));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuAbout = new System.Windows.Forms.MenuItem();
			this.imgIcons = new System.Windows.Forms.ImageList();
			this.tbcFTP = new System.Windows.Forms.TabControl();
			this.tbpConnection = new System.Windows.Forms.TabPage();
			this.pnlProgress = new System.Windows.Forms.Panel();
			this.lblFile = new System.Windows.Forms.Label();
			this.lblProgress = new System.Windows.Forms.Label();
			this.picRect = new System.Windows.Forms.PictureBox();
			this.txtRemoteHost = new System.Windows.Forms.TextBox();
			this.cboRemoteHost = new System.Windows.Forms.ComboBox();
			this.cmdDisconnect = new System.Windows.Forms.Button();
			this.cmdConnect = new System.Windows.Forms.Button();
			this.label5 = new System.Windows.Forms.Label();
			this.txtPort = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.txtUserName = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.lblConnected = new System.Windows.Forms.Label();
			this.tbpLocal = new System.Windows.Forms.TabPage();
			this.label7 = new System.Windows.Forms.Label();
			this.lblCurrentRemotePath = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.lblLocalPath = new System.Windows.Forms.Label();
			this.cmdLocalUp = new System.Windows.Forms.Button();
			this.lvwLocal = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.ctxLocal = new System.Windows.Forms.ContextMenu();
			this.mnuLocalUpload = new System.Windows.Forms.MenuItem();
			this.mnuLocalMkd = new System.Windows.Forms.MenuItem();
			this.mnuLocalRename = new System.Windows.Forms.MenuItem();
			this.mnuLocalDelete = new System.Windows.Forms.MenuItem();
			this.tbpRemote = new System.Windows.Forms.TabPage();
			this.label8 = new System.Windows.Forms.Label();
			this.lblCurrentLocalPath = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.lblRemotePath = new System.Windows.Forms.Label();
			this.cmdRemoteUp = new System.Windows.Forms.Button();
			this.lvwRemote = new System.Windows.Forms.ListView();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.ctxRemote = new System.Windows.Forms.ContextMenu();
			this.mnuRemoteDownload = new System.Windows.Forms.MenuItem();
			this.mnuRemoteMkd = new System.Windows.Forms.MenuItem();
			this.mnuRemoteRename = new System.Windows.Forms.MenuItem();
			this.mnuRemoteDelete = new System.Windows.Forms.MenuItem();
			this.mnuRemoteChmod = new System.Windows.Forms.MenuItem();
			this.imgListToolBar = new System.Windows.Forms.ImageList();
			this.tmrCheck = new System.Windows.Forms.Timer();
			this.toolBar = new System.Windows.Forms.ToolBar();
			this.tlbConnect = new System.Windows.Forms.ToolBarButton();
			this.tlbDisconnect = new System.Windows.Forms.ToolBarButton();
			this.tlbUpDir = new System.Windows.Forms.ToolBarButton();
			this.tlbAbout = new System.Windows.Forms.ToolBarButton();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.mnuAbout);
			// 
			// mnuAbout
			// 
			this.mnuAbout.Text = "About";
			this.mnuAbout.Click += new System.EventHandler(this.mnuAbout_Click);
			// 
			// imgIcons
			// 
			this.imgIcons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
			this.imgIcons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
			this.imgIcons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));
			this.imgIcons.ImageSize = new System.Drawing.Size(12, 12);
			// 
			// tbcFTP
			// 
			this.tbcFTP.Controls.Add(this.tbpConnection);
			this.tbcFTP.Controls.Add(this.tbpLocal);
			this.tbcFTP.Controls.Add(this.tbpRemote);
			this.tbcFTP.SelectedIndex = 0;
			this.tbcFTP.Size = new System.Drawing.Size(240, 270);
			this.tbcFTP.SelectedIndexChanged += new System.EventHandler(this.tbcFTP_SelectedIndexChanged);
			// 
			// tbpConnection
			// 
			this.tbpConnection.Controls.Add(this.pnlProgress);
			this.tbpConnection.Controls.Add(this.txtRemoteHost);
			this.tbpConnection.Controls.Add(this.cboRemoteHost);
			this.tbpConnection.Controls.Add(this.cmdDisconnect);
			this.tbpConnection.Controls.Add(this.cmdConnect);
			this.tbpConnection.Controls.Add(this.label5);
			this.tbpConnection.Controls.Add(this.txtPort);
			this.tbpConnection.Controls.Add(this.label4);
			this.tbpConnection.Controls.Add(this.txtPassword);
			this.tbpConnection.Controls.Add(this.label3);
			this.tbpConnection.Controls.Add(this.txtUserName);
			this.tbpConnection.Controls.Add(this.label2);
			this.tbpConnection.Controls.Add(this.lblConnected);
			this.tbpConnection.Location = new System.Drawing.Point(4, 4);
			this.tbpConnection.Size = new System.Drawing.Size(232, 244);
			this.tbpConnection.Text = "Connection";
			this.tbpConnection.Controls.Add(lstStatus);
			lstStatus.Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Regular);
			lstStatus.Location = new System.Drawing.Point(8, 150);
			lstStatus.Size = new System.Drawing.Size(224, 93);
			// 
			// pnlProgress
			// 
			this.pnlProgress.BackColor = System.Drawing.SystemColors.Menu;
			this.pnlProgress.Controls.Add(this.lblFile);
			this.pnlProgress.Controls.Add(this.lblProgress);
			this.pnlProgress.Controls.Add(this.picRect);
			this.pnlProgress.Location = new System.Drawing.Point(20, 66);
			this.pnlProgress.Size = new System.Drawing.Size(192, 112);
			this.pnlProgress.Controls.Add(pgbProgress);
			pgbProgress.Location = new System.Drawing.Point(16, 24);
			pgbProgress.Size = new System.Drawing.Size(160, 32);
			// 
			// lblFile
			// 
			this.lblFile.ForeColor = System.Drawing.SystemColors.MenuText;
			this.lblFile.Location = new System.Drawing.Point(8, 88);
			this.lblFile.Size = new System.Drawing.Size(176, 16);
			this.lblFile.Text = "label9";
			// 
			// lblProgress
			// 
			this.lblProgress.ForeColor = System.Drawing.SystemColors.MenuText;
			this.lblProgress.Location = new System.Drawing.Point(16, 64);
			this.lblProgress.Size = new System.Drawing.Size(88, 16);
			this.lblProgress.Text = "Downloading...";
			// 
			// picRect
			// 
			this.picRect.Size = new System.Drawing.Size(192, 112);
			// 
			// txtRemoteHost
			// 
			this.txtRemoteHost.Location = new System.Drawing.Point(8, 24);
			this.txtRemoteHost.Size = new System.Drawing.Size(144, 22);
			this.txtRemoteHost.Text = "";
			this.txtRemoteHost.LostFocus += new System.EventHandler(this.txtRemoteHost_LostFocus);
			this.txtRemoteHost.GotFocus += new System.EventHandler(this.txtRemoteHost_GotFocus);
			// 
			// cboRemoteHost
			// 
			this.cboRemoteHost.Location = new System.Drawing.Point(8, 24);
			this.cboRemoteHost.Size = new System.Drawing.Size(160, 22);
			this.cboRemoteHost.SelectedIndexChanged += new System.EventHandler(this.cboRemoteHost_SelectedIndexChanged);
			// 
			// cmdDisconnect
			// 
			this.cmdDisconnect.Location = new System.Drawing.Point(128, 96);
			this.cmdDisconnect.Size = new System.Drawing.Size(88, 24);
			this.cmdDisconnect.Text = "Disconnect";
			this.cmdDisconnect.Click += new System.EventHandler(this.cmdDisconnect_Click);
			// 
			// cmdConnect
			// 
			this.cmdConnect.Location = new System.Drawing.Point(16, 96);
			this.cmdConnect.Size = new System.Drawing.Size(88, 24);
			this.cmdConnect.Text = "Connect";
			this.cmdConnect.Click += new System.EventHandler(this.cmdConnect_Click);
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(176, 8);
			this.label5.Size = new System.Drawing.Size(32, 15);
			this.label5.Text = "Port";
			// 
			// txtPort
			// 
			this.txtPort.Location = new System.Drawing.Point(176, 24);
			this.txtPort.Size = new System.Drawing.Size(56, 22);
			this.txtPort.Text = "";
			this.txtPort.LostFocus += new System.EventHandler(this.txtPort_LostFocus);
			this.txtPort.GotFocus += new System.EventHandler(this.txtPort_GotFocus);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(128, 48);
			this.label4.Size = new System.Drawing.Size(88, 15);
			this.label4.Text = "Password";
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point(128, 64);
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(104, 22);
			this.txtPassword.Text = "";
			this.txtPassword.LostFocus += new System.EventHandler(this.txtPassword_LostFocus);
			this.txtPassword.GotFocus += new System.EventHandler(this.txtPassword_GotFocus);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 48);
			this.label3.Size = new System.Drawing.Size(88, 15);
			this.label3.Text = "User Name";
			// 
			// txtUserName
			// 
			this.txtUserName.Location = new System.Drawing.Point(8, 64);
			this.txtUserName.Size = new System.Drawing.Size(104, 22);
			this.txtUserName.Text = "";
			this.txtUserName.LostFocus += new System.EventHandler(this.txtUserName_LostFocus);
			this.txtUserName.GotFocus += new System.EventHandler(this.txtUserName_GotFocus);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 8);
			this.label2.Size = new System.Drawing.Size(88, 15);
			this.label2.Text = "Remote Host";
			// 
			// lblConnected
			// 
			this.lblConnected.Location = new System.Drawing.Point(72, 128);
			this.lblConnected.Size = new System.Drawing.Size(112, 13);
			this.lblConnected.Text = "Not Connected";
			// 
			// tbpLocal
			// 
			this.tbpLocal.Controls.Add(this.label7);
			this.tbpLocal.Controls.Add(this.lblCurrentRemotePath);
			this.tbpLocal.Controls.Add(this.label1);
			this.tbpLocal.Controls.Add(this.lblLocalPath);
			this.tbpLocal.Controls.Add(this.cmdLocalUp);
			this.tbpLocal.Controls.Add(this.lvwLocal);
			this.tbpLocal.Location = new System.Drawing.Point(4, 4);
			this.tbpLocal.Size = new System.Drawing.Size(232, 244);
			this.tbpLocal.Text = "Local";
			// 
			// label7
			// 
			this.label7.Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Bold);
			this.label7.Location = new System.Drawing.Point(8, 219);
			this.label7.Size = new System.Drawing.Size(160, 11);
			this.label7.Text = "Current Remote Directory:";
			// 
			// lblCurrentRemotePath
			// 
			this.lblCurrentRemotePath.Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Regular);
			this.lblCurrentRemotePath.Location = new System.Drawing.Point(8, 233);
			this.lblCurrentRemotePath.Size = new System.Drawing.Size(216, 11);
			this.lblCurrentRemotePath.Text = "Path";
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Bold);
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Size = new System.Drawing.Size(104, 11);
			this.label1.Text = "Current Directory:";
			// 
			// lblLocalPath
			// 
			this.lblLocalPath.Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Regular);
			this.lblLocalPath.Location = new System.Drawing.Point(8, 26);
			this.lblLocalPath.Size = new System.Drawing.Size(216, 11);
			this.lblLocalPath.Text = "Path";
			// 
			// cmdLocalUp
			// 
			this.cmdLocalUp.Location = new System.Drawing.Point(144, 4);
			this.cmdLocalUp.Size = new System.Drawing.Size(88, 22);
			this.cmdLocalUp.Text = "Up Directory";
			this.cmdLocalUp.Click += new System.EventHandler(this.cmdLocalUp_Click);
			// 
			// lvwLocal
			// 
			this.lvwLocal.Columns.Add(this.columnHeader1);
			this.lvwLocal.Columns.Add(this.columnHeader2);
			this.lvwLocal.ContextMenu = this.ctxLocal;
			this.lvwLocal.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lvwLocal.LargeImageList = this.imgIcons;
			this.lvwLocal.Location = new System.Drawing.Point(8, 42);
			this.lvwLocal.Size = new System.Drawing.Size(223, 177);
			this.lvwLocal.SmallImageList = this.imgIcons;
			this.lvwLocal.View = System.Windows.Forms.View.Details;
			this.lvwLocal.ItemActivate += new System.EventHandler(this.lvwLocal_ItemActivate);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Filename";
			this.columnHeader1.Width = 170;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Size";
			this.columnHeader2.Width = 90;
			// 
			// ctxLocal
			// 
			this.ctxLocal.MenuItems.Add(this.mnuLocalUpload);
			this.ctxLocal.MenuItems.Add(this.mnuLocalMkd);
			this.ctxLocal.MenuItems.Add(this.mnuLocalRename);
			this.ctxLocal.MenuItems.Add(this.mnuLocalDelete);
			// 
			// mnuLocalUpload
			// 
			this.mnuLocalUpload.Text = "Upload";
			this.mnuLocalUpload.Click += new System.EventHandler(this.mnuLocalUpload_Click);
			// 
			// mnuLocalMkd
			// 
			this.mnuLocalMkd.Text = "Make Directory";
			this.mnuLocalMkd.Click += new System.EventHandler(this.mnuLocalMkd_Click);
			// 
			// mnuLocalRename
			// 
			this.mnuLocalRename.Text = "Rename File";
			this.mnuLocalRename.Click += new System.EventHandler(this.mnuLocalRename_Click);
			// 
			// mnuLocalDelete
			// 
			this.mnuLocalDelete.Text = "Delete File";
			this.mnuLocalDelete.Click += new System.EventHandler(this.mnuLocalDelete_Click);
			// 
			// tbpRemote
			// 
			this.tbpRemote.Controls.Add(this.label8);
			this.tbpRemote.Controls.Add(this.lblCurrentLocalPath);
			this.tbpRemote.Controls.Add(this.label6);
			this.tbpRemote.Controls.Add(this.lblRemotePath);
			this.tbpRemote.Controls.Add(this.cmdRemoteUp);
			this.tbpRemote.Controls.Add(this.lvwRemote);
			this.tbpRemote.Location = new System.Drawing.Point(4, 4);
			this.tbpRemote.Size = new System.Drawing.Size(232, 244);
			this.tbpRemote.Text = "Remote";
			// 
			// label8
			// 
			this.label8.Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Bold);
			this.label8.Location = new System.Drawing.Point(8, 219);
			this.label8.Size = new System.Drawing.Size(144, 11);
			this.label8.Text = "Current Local Directory:";
			// 
			// lblCurrentLocalPath
			// 
			this.lblCurrentLocalPath.Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Regular);
			this.lblCurrentLocalPath.Location = new System.Drawing.Point(8, 233);
			this.lblCurrentLocalPath.Size = new System.Drawing.Size(216, 11);
			this.lblCurrentLocalPath.Text = "Path";
			// 
			// label6
			// 
			this.label6.Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Bold);
			this.label6.Location = new System.Drawing.Point(8, 8);
			this.label6.Size = new System.Drawing.Size(104, 11);
			this.label6.Text = "Current Directory:";
			// 
			// lblRemotePath
			// 
			this.lblRemotePath.Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Regular);
			this.lblRemotePath.Location = new System.Drawing.Point(8, 26);
			this.lblRemotePath.Size = new System.Drawing.Size(216, 11);
			this.lblRemotePath.Text = "Path";
			// 
			// cmdRemoteUp
			// 
			this.cmdRemoteUp.Location = new System.Drawing.Point(144, 4);
			this.cmdRemoteUp.Size = new System.Drawing.Size(88, 22);
			this.cmdRemoteUp.Text = "Up Directory";
			this.cmdRemoteUp.Click += new System.EventHandler(this.cmdRemoteUp_Click);
			// 
			// lvwRemote
			// 
			this.lvwRemote.Columns.Add(this.columnHeader3);
			this.lvwRemote.Columns.Add(this.columnHeader4);
			this.lvwRemote.ContextMenu = this.ctxRemote;
			this.lvwRemote.LargeImageList = this.imgIcons;
			this.lvwRemote.Location = new System.Drawing.Point(8, 42);
			this.lvwRemote.Size = new System.Drawing.Size(223, 177);
			this.lvwRemote.SmallImageList = this.imgIcons;
			this.lvwRemote.View = System.Windows.Forms.View.Details;
			this.lvwRemote.ItemActivate += new System.EventHandler(this.lvwRemote_ItemActivate);
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Filename";
			this.columnHeader3.Width = 170;
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "size";
			this.columnHeader4.Width = 90;
			// 
			// ctxRemote
			// 
			this.ctxRemote.MenuItems.Add(this.mnuRemoteDownload);
			this.ctxRemote.MenuItems.Add(this.mnuRemoteMkd);
			this.ctxRemote.MenuItems.Add(this.mnuRemoteRename);
			this.ctxRemote.MenuItems.Add(this.mnuRemoteDelete);
			this.ctxRemote.MenuItems.Add(this.mnuRemoteChmod);
			// 
			// mnuRemoteDownload
			// 
			this.mnuRemoteDownload.Text = "Download";
			this.mnuRemoteDownload.Click += new System.EventHandler(this.mnuRemoteDownload_Click);
			// 
			// mnuRemoteMkd
			// 
			this.mnuRemoteMkd.Text = "Make Directory";
			this.mnuRemoteMkd.Click += new System.EventHandler(this.mnuRemoteMkd_Click);
			// 
			// mnuRemoteRename
			// 
			this.mnuRemoteRename.Text = "Rename File";
			this.mnuRemoteRename.Click += new System.EventHandler(this.mnuRemoteRename_Click);
			// 
			// mnuRemoteDelete
			// 
			this.mnuRemoteDelete.Text = "Delete File";
			this.mnuRemoteDelete.Click += new System.EventHandler(this.mnuRemoteDelete_Click);
			// 
			// mnuRemoteChmod
			// 
			this.mnuRemoteChmod.Text = "Change Permissions";
			this.mnuRemoteChmod.Click += new System.EventHandler(this.mnuRemoteChmod_Click);
			// 
			// imgListToolBar
			// 
			this.imgListToolBar.Images.Add(((System.Drawing.Image)(resources.GetObject("resource3"))));
			this.imgListToolBar.Images.Add(((System.Drawing.Image)(resources.GetObject("resource4"))));
			this.imgListToolBar.Images.Add(((System.Drawing.Image)(resources.GetObject("resource5"))));
			this.imgListToolBar.Images.Add(((System.Drawing.Image)(resources.GetObject("resource6"))));
			this.imgListToolBar.ImageSize = new System.Drawing.Size(16, 16);
			// 
			// tmrCheck
			// 
			this.tmrCheck.Tick += new System.EventHandler(this.tmrCheck_Tick);
			// 
			// toolBar
			// 
			this.toolBar.Buttons.Add(this.tlbConnect);
			this.toolBar.Buttons.Add(this.tlbDisconnect);
			this.toolBar.Buttons.Add(this.tlbUpDir);
			this.toolBar.Buttons.Add(this.tlbAbout);
			this.toolBar.ImageList = this.imgListToolBar;
			this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
			this.toolBar.Dock = System.Windows.Forms.DockStyle.Bottom;
			// 
			// tlbConnect
			// 
			this.tlbConnect.ImageIndex = 2;
			// 
			// tlbDisconnect
			// 
			this.tlbDisconnect.ImageIndex = 1;
			// 
			// tlbUpDir
			// 
			this.tlbUpDir.ImageIndex = 0;
			// 
			// tlbAbout
			// 
			this.tlbAbout.ImageIndex = 3;
			// 
			// frmMain
			// 
			this.Controls.Add(this.tbcFTP);
			this.Controls.Add(this.toolBar);
			this.ClientSize = new System.Drawing.Size(240, 298);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Menu = this.mainMenu1;
			this.Text = "Pipes PPC-FTP";
			this.GotFocus += new System.EventHandler(this.frmMain_GotFocus);
			this.Load += new System.EventHandler(this.frmMain_Load);

		

		}
		#endregion

		#region EventHandlers

		private void frmMain_Load(object sender, System.EventArgs e)
		{

			this.Text = "Pipes PPC-FTP";
		}

		/*
		 * This method will load the directory contents into the listview.
		 * 
		 * input: directory - This is the path to load contents from.
		 */
		private void loadFiles(string directory)
		{
			// A path that does not exist leaves the view and mFileArray untouched.
			if(System.IO.Directory.Exists(directory))
			{
				
				this.lvwLocal.Items.Clear();
				this.mFileArray.Clear();

				this.lblLocalPath.Text = directory;
				this.lblCurrentLocalPath.Text = this.lblLocalPath.Text;



				string[] dirs = System.IO.Directory.GetDirectories(directory);
				foreach(string val in dirs)
				{
					// Shows only the last path segment, for example "\\Temp\\Docs" gives "Docs".
					int lastPos                       = val.LastIndexOf(cmRootFolders);
					ListViewItem item                 = new ListViewItem(val.Substring(lastPos + 1, (val.Length - lastPos - 1)));
					item.ImageIndex                   = 0;
					this.lvwLocal.Items.Add(item);
					this.mFileArray.Add(val);
				}
				
				string[] files = System.IO.Directory.GetFiles(directory);
				foreach(string val in files)
				{
					System.IO.FileInfo info = new System.IO.FileInfo(val);

					ListViewItem item       = new ListViewItem(System.IO.Path.GetFileName(val));
					decimal size            = info.Length;
					string type             = "B";
					// Scales to KB, then MB, rounding to 2 places. For example 3,500,000 bytes /
					// 1024 / 1024 ≈ 3.34 MB. Exactly 1024 bytes stays "1024 B".
					if(size > 1024)
					{
						size     = size / 1024;
						type     = "KB";
					}
					if(size > 1024)
					{
						size    = size / 1024;
						type    = "MB";
					}
					size = decimal.Round(size, 2);
					item.SubItems.Add(size.ToString() + " " + type);
					item.ImageIndex = 2;
					this.lvwLocal.Items.Add(item);
					// The length suffix after "##" is parsed later by mnuLocalUpload_Click.
					this.mFileArray.Add(val + "##" + info.Length.ToString());
				}
			}
		}

		// This is to show the input panel control when a text box gets the focus.
		private void txtRemoteHost_GotFocus(object sender, System.EventArgs e)
		{
			this.mInputPanel.Enabled = true;
		}

		// This is to hide the input panel control when a text box looses the focus.
		private void txtRemoteHost_LostFocus(object sender, System.EventArgs e)
		{
			this.mInputPanel.Enabled = false;
		}

		// This is to show the input panel control when a text box gets the focus.
		private void txtPort_GotFocus(object sender, System.EventArgs e)
		{
			this.mInputPanel.Enabled = true;
		}

		// This is to hide the input panel control when a text box looses the focus.
		private void txtPort_LostFocus(object sender, System.EventArgs e)
		{
			this.mInputPanel.Enabled = false;
		}

		// This is to hide the input panel control when a text box looses the focus.
		private void txtUserName_LostFocus(object sender, System.EventArgs e)
		{
			this.mInputPanel.Enabled = false;
		}

		// This is to show the input panel control when a text box gets the focus.
		private void txtUserName_GotFocus(object sender, System.EventArgs e)
		{
			this.mInputPanel.Enabled = true;
		}

		// This is to show the input panel control when a text box gets the focus.
		private void txtPassword_GotFocus(object sender, System.EventArgs e)
		{
			this.mInputPanel.Enabled = true;
		}

		// This is to hide the input panel control when a text box looses the focus.
		private void txtPassword_LostFocus(object sender, System.EventArgs e)
		{
			this.mInputPanel.Enabled = false;
		}

		// This is to hide the input panel control when the focus is on the form.
		private void frmMain_GotFocus(object sender, System.EventArgs e)
		{
			this.mInputPanel.Enabled = false;
		}


		// This is to display the information about the application
		private void mnuAbout_Click(object sender, System.EventArgs e)
		{
			frmAbout FrmAbout = new frmAbout();
			FrmAbout.ShowDialog();
		}

		// This handler handles the visibility of the toolbar buttons depending on the selected tab.
		private void tbcFTP_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			//if tab = remote and not connected hide updir
			if(this.tbcFTP.SelectedIndex == 2 & this.cmdConnect.Enabled == true)
			{
				this.tlbUpDir.Enabled = false;
			}
			else if (this.tbcFTP.SelectedIndex == 1)
			{
				this.tlbUpDir.Enabled = true;
			}
			else if (this.tbcFTP.SelectedIndex == 2 & this.cmdConnect.Enabled == false)
			{
				this.tlbUpDir.Enabled = true;
			}
			else
			{
				this.tlbUpDir.Enabled = false;
			}
		}

		// This handler will handle the ItemActivate event and loads new directory with it's contents
		// from a path in the member array list.
		private void lvwLocal_ItemActivate(object sender, System.EventArgs e)
		{
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				// The selected index maps directly into mFileArray. A file entry carries its
				// "##length" suffix, fails the Exists check in loadFiles, and so does nothing.
				loadFiles((String)this.mFileArray[lvwLocal.SelectedIndices[0]]);
			}
			catch (Exception ex)
			{
				clsApp.MsgOKOnly(ex.Message);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		// This handler will handle the ItemActivate event and loads new directory listing and
		// reading via the ftp object.  It will know what to do based on the type of location.
		private void lvwRemote_ItemActivate(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				// Image index 2 marks a file; activating a file does nothing.
				if(lvwRemote.Items[lvwRemote.SelectedIndices[0]].ImageIndex != 2)
				{
					//We have to remember that there are multiple image types.
					//Image index 0 and 1 define directory types.
					if(lvwRemote.Items[lvwRemote.SelectedIndices[0]].ImageIndex == 0)
					{
						//This is a simple directory.
						mFtp.changeDir(lvwRemote.Items[lvwRemote.SelectedIndices[0]].Text);
					}
					else if (lvwRemote.Items[lvwRemote.SelectedIndices[0]].ImageIndex == 1)
					{
						//This is a link to another directory, (link type is stored in mRemoteLinkArray)
						String linkPath = mRemoteLinkArray[lvwRemote.SelectedIndices[0]- this.mRemoteDirArray.Count].ToString();
						// Keeps the target after "->" and opens it from the server root. For
						// example "www -> var/www" becomes "/var/www".
						linkPath = linkPath.Substring(linkPath.LastIndexOf("->") + 2);
						linkPath = linkPath.Trim();
						linkPath = "/" + linkPath;
						mFtp.changeDir(linkPath);
					}
					string[] fileNames = mFtp.getFileList("details");
					// The shown remote path is kept with backslashes and is trimmed back by
					// cmdRemoteUp_Click.
					lblRemotePath.Text = lblRemotePath.Text + @"\" + lvwRemote.Items[lvwRemote.SelectedIndices[0]].Text;
					lblCurrentRemotePath.Text = lblRemotePath.Text;
					updateRemoteListView(fileNames);
				}
			}
			catch (Exception ex)
			{
				clsApp.MsgOKOnly(ex.Message);
			}
			Cursor.Current = Cursors.Default;
		}

		// The is the Up directory handler for the local filesystem view
		private void cmdLocalUp_Click(object sender, System.EventArgs e)
		{
			// Checked before the try block because the root has no parent.
			if (lblLocalPath.Text == cmRootFolders)
			{
				clsApp.MsgOKOnly("You are at the root directory");
				return;
			}
			try
			{
				System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(this.lblLocalPath.Text);
				string previousDir = dirInfo.Parent.ToString();
				loadFiles(previousDir);
			}
			catch (Exception ex)
			{
				clsApp.MsgOKOnly(ex.Message);
			}
		}

		// The is the Up directory handler for the remote filesystem view
		private void cmdRemoteUp_Click(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				this.mFtp.upDir();
				string[] fileNames = this.mFtp.getFileList("details");
				// Drops the last "\segment" from the shown path. At "\" this leaves an empty
				// string.
				this.lblRemotePath.Text = this.lblRemotePath.Text.Substring(0,this.lblRemotePath.Text.LastIndexOf(@"\"));
				this.lblCurrentRemotePath.Text = this.lblRemotePath.Text;
				updateRemoteListView(fileNames);
			}
			catch(Exception ex)
			{
				clsApp.MsgOKOnly(ex.Message);
			}
			Cursor.Current = Cursors.Default;
		}


		// This is the handler for the Connect Button
		private void cmdConnect_Click(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;
			if(ValidateForm())
			{
				try
				{
					lstStatus.Items.Clear();
					// The remote path is reset before login so a reused connection object starts
					// from the current directory.
					this.mFtp.setRemotePath(".");
					this.mFtp.setRemoteHost(this.txtRemoteHost.Text);
					this.mFtp.setRemotePort(int.Parse(this.txtPort.Text));
					this.mFtp.setRemoteUser(this.txtUserName.Text);
					this.mFtp.setRemotePass(this.txtPassword.Text);
					this.mFtp.login();
					this.lvwRemote.Enabled = true;
					this.lblConnected.ForeColor = Color.Green;
					this.lblConnected.Text = "Connected";
					this.cmdConnect.Enabled = false;
					this.tlbConnect.Enabled = false;
					this.cmdDisconnect.Enabled = true;
					this.tlbDisconnect.Enabled = true;
					this.cmdRemoteUp.Enabled = true;
					// The remote context menu items and Upload are enabled once connected.
					this.mnuRemoteDownload.Enabled = true;
					this.mnuRemoteRename.Enabled = true;
					this.mnuRemoteChmod.Enabled = true;
					this.mnuRemoteDelete.Enabled = true;
					this.mnuRemoteMkd.Enabled = true;
					this.mnuLocalUpload.Enabled = true;
					
					this.Refresh();

					// The server type string is read once per connection. The listing parsers pick
					// Unix or DOS mode from its fifth character.
					this.mServerType = mFtp.serverType();
					string[] remoteFileList = mFtp.getFileList("details");
					updateRemoteListView(remoteFileList);

					clsApp.MsgOKOnly("Sucessfully connected to " + this.mFtp.getRemoteHost());
					this.tbcFTP.SelectedIndex = 2;
					
					//Save
					clsFtpHost savedHost = new clsFtpHost();
					savedHost.remoteHost = this.txtRemoteHost.Text;
					savedHost.port       = int.Parse(this.txtPort.Text);
					savedHost.username   = this.txtUserName.Text;
					savedHost.password   = this.txtPassword.Text;


					// Hosts are saved only when typed by hand. Saving then reloading refreshes the
					// combo from the file.
					if(!mComboUsed)
					{
						mFtpHostArray.Add(savedHost);
						this.fileSave();
						this.fileOpen();
					}

					mComboUsed = false;

					// Starts polling the connection every 5 seconds.
					this.tmrCheck.Enabled = true;
					this.tmrCheck.Interval = 5000;
				
					this.lblCurrentRemotePath.Text = @"\";
					this.lblRemotePath.Text = @"\";


				}
				catch(Exception ex)
				{
					clsApp.MsgOKOnly("Error: " + ex.Message);
				}
				finally
				{
					Cursor.Current = Cursors.Default;
				}
			}

		}

		// This is the handler for the Disconnect Button
		private void cmdDisconnect_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.mFtp.close();
				this.lblConnected.ForeColor = Color.Red;
				this.lblConnected.Text = "Not Connected";
				this.tmrCheck.Enabled = false;

				this.cmdConnect.Enabled = true;
				this.tlbConnect.Enabled = true;
				this.cmdDisconnect.Enabled = false;
				this.tlbDisconnect.Enabled = false;
				this.cmdRemoteUp.Enabled = false;
				this.mnuLocalUpload.Enabled = false;

				this.txtRemoteHost.Text = "";
				this.txtPort.Text = "";
				this.txtUserName.Text = "";
				this.txtPassword.Text = "";
				this.lblRemotePath.Text = "NOT CONNECTED";
				this.lblCurrentRemotePath.Text = "NOT CONNECTED";
				
				setStatus("Disconnected");
				this.lvwRemote.Enabled = false;
				clsApp.MsgOKOnly("Disconnected from " + this.mFtp.getRemoteHost());
				
			}
			catch(Exception ex)
			{
				clsApp.MsgOKOnly(ex.Message);
			}
			// A fresh connection object is created even if close threw, so the next login never
			// reuses old state.
			this.mFtp = new clsFtpConnection();
			this.lvwRemote.Items.Clear();

		}

		// This is the connection check when we are connected.  It checks the connection status
		// and releases all resources if the connection is lost.
		private void tmrCheck_Tick(object sender, System.EventArgs e)
		{
			// Any reply other than "OK" is treated as a lost link. The UI is reset the same way as
			// a disconnect.
			string connectionState = mFtp.checkConnection();
			if(connectionState != "OK")
			{
				this.tmrCheck.Enabled = false;
				clsApp.MsgOKOnly("Connection Lost");
				this.cmdConnect.Enabled = true;
				this.tlbConnect.Enabled = true;
				this.cmdDisconnect.Enabled = false;
				this.tlbDisconnect.Enabled = false;
				this.cmdRemoteUp.Enabled = false;
				this.mnuLocalUpload.Enabled = false;
				this.txtRemoteHost.Text = "";
				this.txtPort.Text = "";
				this.txtUserName.Text = "";
				this.txtPassword.Text = "";
				this.lblRemotePath.Text = "NOT CONNECTED";
				this.lblCurrentRemotePath.Text = "NOT CONNECTED";
				this.lblConnected.Text = "NOT CONNECTED";
				this.lblConnected.ForeColor = Color.Red;

				this.tmrCheck.Enabled = false;
				this.lvwRemote.Enabled = false;
				this.mFtp = new clsFtpConnection();
				this.lvwRemote.Items.Clear();
			}
		}

		// This is the handler for the upload item in the local file context menu.
		private void mnuLocalUpload_Click(object sender, System.EventArgs e)
		{
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				// Image index 0 marks a folder. Folders are uploaded recursively into a new remote
				// folder of the same name.
				if(this.lvwLocal.Items[this.lvwLocal.SelectedIndices[0]].ImageIndex == 0)
				{
					//This is a directory... The server may need to by cygwin with selected binary mode for recursive directory FTP.
					if(clsApp.MsgYesNo("This will replace directory contents on remote site, do you wish to continue?") == System.Windows.Forms.DialogResult.Yes)
					{
						if(mFtp.makeDir(this.lvwLocal.Items[this.lvwLocal.SelectedIndices[0]].Text))
						{
							Cursor.Current = Cursors.WaitCursor;
							this.pnlProgress.Visible = true;
							this.tbpLocal.Controls.Add(this.pnlProgress);
							this.pnlProgress.BringToFront();
							this.lblProgress.Text = "Uploading...";
							this.mRecUpCount = 0;
							this.recursiveUpload(this.lvwLocal.Items[this.lvwLocal.SelectedIndices[0]].Text,this.lblRemotePath.Text);
						}
						else
						{
							clsApp.MsgOKOnly("Error copying Directory.");
						}
					}
				}
				else
				{
					this.pnlProgress.Visible = true;
					this.tbpLocal.Controls.Add(this.pnlProgress);
					this.pnlProgress.BringToFront();
					this.lblProgress.Text = "Uploading...";
					this.lblFile.Text = this.lvwLocal.Items[this.lvwLocal.SelectedIndices[0]].Text;
					this.tbpLocal.Refresh();
					string fileEntry                  = (string)mFileArray[lvwLocal.SelectedIndices[0]]; 
					// Reads the byte length stored after "##" in mFileArray.
					string sizeText                   = fileEntry.Substring(fileEntry.LastIndexOf("##") + 2);
					int fileSize                      = int.Parse(sizeText);
					// The progress bar counts 512-byte blocks, for example 10,000 bytes gives a
					// maximum of 19. Files of 512 bytes or less get a maximum of 1.
					if(fileSize > clsFtpConnection.cmBlockSize)
					{
						pgbProgress.Maximum      = (fileSize/clsFtpConnection.cmBlockSize);
					}
					else
					{
						pgbProgress.Maximum      = 1;
					}
					// Avoids a doubled separator when the local path already ends in the separator.
					if(this.lblLocalPath.Text.Substring(this.lblLocalPath.Text.Length - 1,1) != cmRootFolders)
					{
						mFtp.upload(this.lblLocalPath.Text + @"\" + this.lvwLocal.Items[this.lvwLocal.SelectedIndices[0]].Text);
					}
					else
					{
						mFtp.upload(this.lblLocalPath.Text + this.lvwLocal.Items[this.lvwLocal.SelectedIndices[0]].Text);
					} 
				}
			}
			catch(Exception ex)
			{
				clsApp.MsgOKOnly(ex.Message);
			}
			finally
			{
				// The remote list is refreshed and the progress bar hidden even when the upload
				// failed.
				string[] remoteFileList = mFtp.getFileList("details");
				updateRemoteListView(remoteFileList);
				pgbProgress.Value = pgbProgress.Minimum;
				this.pnlProgress.Visible = false;
				Cursor.Current = Cursors.Default;
			}
		}

		// This is the handler for the Make Directory item in the local file context menu.
		private void mnuLocalMkd_Click(object sender, System.EventArgs e)
		{
			try
			{
				frmInputDialog getDirectory = new frmInputDialog("Directory Name","");
				string dirName = "";
				if(getDirectory.ShowDialog()==DialogResult.OK)
				{
					dirName = getDirectory.dirName();
					// At the root the separator is already present, so it is not added again.
					if(this.lblLocalPath.Text != cmRootFolders)
					{
						System.IO.Directory.CreateDirectory(this.lblLocalPath.Text + "\\" + dirName);
					}
					else
					{
						System.IO.Directory.CreateDirectory(this.lblLocalPath.Text + dirName);
					}
					clsApp.MsgOKOnly("Directory " + dirName + " Created Succesfully");
					Cursor.Current = Cursors.WaitCursor;
					loadFiles(this.lblLocalPath.Text);

				}
			}
			catch(Exception ex)
			{
				clsApp.MsgOKOnly(ex.Message);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		// This is the handler for the Rename item in the local file context menu.
		private void mnuLocalRename_Click(object sender, System.EventArgs e)
		{
			try
			{
				frmInputDialog getFilename = new frmInputDialog("File Name", this.lvwLocal.Items[this.lvwLocal.SelectedIndices[0]].Text);
				string newName = "";
				if(getFilename.ShowDialog() == DialogResult.OK)
				{
					newName = getFilename.dirName();
					if(this.lblLocalPath.Text != cmRootFolders)
					{
						System.IO.File.Move(this.lblLocalPath.Text + "\\" + this.lvwLocal.Items[this.lvwLocal.SelectedIndices[0]].Text,this.lblLocalPath.Text + "\\" + newName);
					}
					else
					{
						System.IO.File.Move(this.lblLocalPath.Text + this.lvwLocal.Items[this.lvwLocal.SelectedIndices[0]].Text,this.lblLocalPath.Text + newName);
					}
					Cursor.Current = Cursors.WaitCursor;
					loadFiles(this.lblLocalPath.Text);   
				}
			}
			catch(Exception ex)
			{
				clsApp.MsgOKOnly(ex.Message);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		// This is the handler for the delete item in the local file context menu.
		private void mnuLocalDelete_Click(object sender, System.EventArgs e)
		{
			try
			{
				if(clsApp.MsgYesNo("Are You sure you want to delete the selected file?") == System.Windows.Forms.DialogResult.Yes)
				{
					// Image index 2 is a file. Anything else is a folder and is deleted with all
					// its contents.
					if(this.lvwLocal.Items[this.lvwLocal.SelectedIndices[0]].ImageIndex == 2)
					{
						if(this.lblLocalPath.Text != cmRootFolders)
						{
							System.IO.File.Delete(this.lblLocalPath.Text + "\\" + this.lvwLocal.Items[this.lvwLocal.SelectedIndices[0]].Text);
						}
						else
						{
							System.IO.File.Delete(this.lblLocalPath.Text + this.lvwLocal.Items[this.lvwLocal.SelectedIndices[0]].Text);
						}
					}
					else
					{
						if(this.lblLocalPath.Text != cmRootFolders)
						{
							System.IO.Directory.Delete(this.lblLocalPath.Text + "\\" + this.lvwLocal.Items[this.lvwLocal.SelectedIndices[0]].Text,true);
						}
						else
						{
							System.IO.Directory.Delete(this.lblLocalPath.Text + this.lvwLocal.Items[this.lvwLocal.SelectedIndices[0]].Text,true);
						}
					}
					loadFiles(this.lblLocalPath.Text);   
				}

			}
			catch(Exception ex)
			{
				clsApp.MsgOKOnly(ex.Message);
			}
			
		}

		// This is the handler for the Change Permissions item in the remote files context menu.
		private void mnuRemoteChmod_Click(object sender, System.EventArgs e)
		{
			
			try
			{
				string newPermission = "";
				string curPermission = "";
				clsServerListParse selectedEntry  = new clsServerListParse();					
				// mListArray is in the server's order, so the entry is found by the shown name; a
				// link's entry is named "name -> target".
				foreach(clsServerListParse entry in this.mListArray)
				{
					if(entry.fileName == this.lvwRemote.Items[this.lvwRemote.SelectedIndices[0]].Text || entry.fileName.StartsWith(this.lvwRemote.Items[this.lvwRemote.SelectedIndices[0]].Text + " ->"))
					{
						selectedEntry             = entry;
					}
				}
				// Drops the leading type character, for example "drwxr-xr-x" becomes "rwxr-xr-x".
				curPermission                     = selectedEntry.permission.Remove(0,1);
				frmPermissions changeMode = new frmPermissions(curPermission,this.lvwRemote.Items[this.lvwRemote.SelectedIndices[0]].Text);
				if(changeMode.ShowDialog() == DialogResult.OK)
				{
					newPermission = changeMode.newPermissions();
					mFtp.changePermissions(newPermission,this.lvwRemote.Items[this.lvwRemote.SelectedIndices[0]].Text);
					Cursor.Current = Cursors.WaitCursor;
				}

			}
			catch(Exception ex)
			{
				clsApp.MsgOKOnly(ex.Message);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		// This is the handler for the Download item in the remote files context menu.
		private void mnuRemoteDownload_Click(object sender, System.EventArgs e)
		{
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				string selectedName = this.lvwRemote.Items[this.lvwRemote.SelectedIndices[0]].Text;
				// Refuses names that cannot be a single local item, such as "." or names with path
				// characters.
				if(!isLocalName(selectedName))
				{
					clsApp.MsgOKOnly("Invalid local name: " + selectedName);
					return;
				}
				if(this.lvwRemote.Items[this.lvwRemote.SelectedIndices[0]].ImageIndex == 0)
				{
					if(System.IO.Directory.Exists(this.lblLocalPath.Text + @"\" + this.lvwRemote.Items[this.lvwRemote.SelectedIndices[0]].Text ))
					{
						//We already have a hot spoton our filesystem for this directory.
						if(clsApp.MsgYesNo("Do you want to replace the existing directory & files?") == System.Windows.Forms.DialogResult.Yes)
						{
							//We are replacing the local directory and all files.
							//Delete existing.
							if(this.lblLocalPath.Text != cmRootFolders)
							{
								System.IO.Directory.Delete(this.lblLocalPath.Text + "\\" + this.lvwRemote.Items[this.lvwRemote.SelectedIndices[0]].Text,true);
							}
							else
							{
								System.IO.Directory.Delete(this.lblLocalPath.Text + this.lvwRemote.Items[this.lvwRemote.SelectedIndices[0]].Text,true);
							}

							//Create directory.
							if(this.lblLocalPath.Text != cmRootFolders)
							{
								System.IO.Directory.CreateDirectory(this.lblLocalPath.Text + "\\" + this.lvwRemote.Items[this.lvwRemote.SelectedIndices[0]].Text );
								// The local path moves into the new folder before recursion,
								// because recursiveDownload writes beneath lblLocalPath.
								this.lblLocalPath.Text = this.lblLocalPath.Text + "\\" + this.lvwRemote.Items[this.lvwRemote.SelectedIndices[0]].Text;
							}
							else
							{
								System.IO.Directory.CreateDirectory(this.lblLocalPath.Text + this.lvwRemote.Items[this.lvwRemote.SelectedIndices[0]].Text );
								this.lblLocalPath.Text = this.lblLocalPath.Text + this.lvwRemote.Items[this.lvwRemote.SelectedIndices[0]].Text;
							}

							//Start recursion.
							this.recursiveDownload(this.lvwRemote.Items[this.lvwRemote.SelectedIndices[0]].Text,this.lblLocalPath.Text);
						}

					}
					else
					{
						//We will just create the directory and start recursion.
						if(this.lblLocalPath.Text != cmRootFolders)
						{
							System.IO.Directory.CreateDirectory(this.lblLocalPath.Text + "\\" + this.lvwRemote.Items[this.lvwRemote.SelectedIndices[0]].Text );
						}
						else
						{
							System.IO.Directory.CreateDirectory(this.lblLocalPath.Text + this.lvwRemote.Items[this.lvwRemote.SelectedIndices[0]].Text );
						}
						this.lblLocalPath.Text = this.lblLocalPath.Text + @"\" + this.lvwRemote.Items[this.lvwRemote.SelectedIndices[0]].Text;
						this.recursiveDownload(this.lvwRemote.Items[this.lvwRemote.SelectedIndices[0]].Text,this.lblLocalPath.Text);
					}
				}
				else
				{
					//DO not forget that links also exist in the list.  We need to chop it off for the name.
					String toAdd      = selectedName;

					if(this.lblLocalPath.Text.Substring(this.lblLocalPath.Text.Length-1,1) != cmRootFolders)
					{
						toAdd         = toAdd.Insert(0,@"\");
					}

					this.pnlProgress.Visible = true;
					this.tbpRemote.Controls.Add(this.pnlProgress);
					this.pnlProgress.BringToFront();
					this.lblProgress.Text = "Downloading...";
					this.lblFile.Text = this.lvwRemote.Items[this.lvwRemote.SelectedIndices[0]].Text;
					this.tbpRemote.Refresh();
					// Files follow the folders and links in the view, so both counts are
					// subtracted to index mRemoteFileArray.
					string fileEntry                  = (string)mRemoteFileArray[lvwRemote.SelectedIndices[0] - (mRemoteDirArray.Count + mRemoteLinkArray.Count)]; 
					string sizeText                   = fileEntry.Substring(fileEntry.LastIndexOf("##") + 2);
					int fileSize                      = int.Parse(sizeText);
					if(fileSize > clsFtpConnection.cmBlockSize)
					{
						pgbProgress.Maximum      = (fileSize/clsFtpConnection.cmBlockSize);
					}
					else
					{
						pgbProgress.Maximum      = 1;
					}

					mFtp.download(selectedName,this.lblLocalPath.Text + toAdd);
					loadFiles(this.lblLocalPath.Text);
				}
			}
			catch(Exception ex)
			{
				clsApp.MsgOKOnly(ex.Message);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
				pgbProgress.Value = pgbProgress.Minimum;
				this.pnlProgress.Visible = false;
			};
		}

		// This is the handler for the Make Directory item in the remote files context menu.
		private void mnuRemoteMkd_Click(object sender, System.EventArgs e)
		{
			try
			{
				frmInputDialog getDirectory = new frmInputDialog("Directory Name","");
				string dirName = "";
				if(getDirectory.ShowDialog()==DialogResult.OK)
				{
					dirName = getDirectory.dirName();
					if(mFtp.makeDir(dirName) == true)
					{
						clsApp.MsgOKOnly("Directory " + dirName + " Created Succesfully");
						Cursor.Current = Cursors.WaitCursor;
						//This will grab the latest file listing.
						string[] strFileListing = mFtp.getFileList("details");
						updateRemoteListView(strFileListing);
					}
				}
			}
			catch(Exception ex)
			{
				clsApp.MsgOKOnly(ex.Message);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}

		}

		// This is the handler for the Rename item in the remote files context menu.
		private void mnuRemoteRename_Click(object sender, System.EventArgs e)
		{
			try
			{
				frmInputDialog getFilename = new frmInputDialog("File Name", this.lvwRemote.Items[this.lvwRemote.SelectedIndices[0]].Text);
				string newName = "";
				if(getFilename.ShowDialog() == DialogResult.OK)
				{
					newName = getFilename.dirName();
					mFtp.renameRemoteFile(this.lvwRemote.Items[this.lvwRemote.SelectedIndices[0]].Text,newName);
					Cursor.Current = Cursors.WaitCursor;
					string[] strFileListing = mFtp.getFileList("details");
					updateRemoteListView(strFileListing);
				}
			}
			catch(Exception ex)
			{
				clsApp.MsgOKOnly(ex.Message);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		// This is the handler for the Delete item in the remote files context menu.
		private void mnuRemoteDelete_Click(object sender, System.EventArgs e)
		{
			if(clsApp.MsgYesNo("Are you sure you want to delete the selected file?") == DialogResult.Yes)
			{
				try
				{
					if (this.lvwRemote.Items[this.lvwRemote.SelectedIndices[0]].ImageIndex == 0)
					{

						if(clsApp.MsgYesNo("Selected item is a folder, deleting will remove all files inside, continue?") == System.Windows.Forms.DialogResult.Yes)
						{
							Cursor.Current = Cursors.WaitCursor;
							// If the server refuses to remove the folder, its contents are emptied
							// recursively. Then the client steps back up and retries the removal.
							if(!this.mFtp.deleteRemoteDir(this.lvwRemote.Items[this.lvwRemote.SelectedIndices[0]].Text))
							{

								string folderName = this.lvwRemote.Items[this.lvwRemote.SelectedIndices[0]].Text;
								this.recursiveDirDelete(this.lvwRemote.Items[this.lvwRemote.SelectedIndices[0]].Text);
								this.mFtp.upDir();
								this.mFtp.deleteRemoteDir(folderName);
							}
						}
						else
						{
							//user has cancelled deletion.
							return;
						}
					}
					else
					{
						Cursor.Current = Cursors.WaitCursor;
						mFtp.deleteRemoteFile(this.lvwRemote.Items[this.lvwRemote.SelectedIndices[0]].Text);
						
					}
					string[] strFileListing = mFtp.getFileList("details");
					updateRemoteListView(strFileListing);
				}


				catch(Exception ex)
				{
					clsApp.MsgOKOnly(ex.Message);
				}
				finally
				{
					Cursor.Current = Cursors.Default;
				}
			}
		}

		// This is the handler for the toolbar buttons
		private void toolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if(e.Button.Equals(this.tlbConnect) == true)
			{
				// Toolbar buttons reuse the matching button or menu handlers.
				this.cmdConnect_Click(sender,e);
			}
			if(e.Button.Equals(this.tlbDisconnect) == true)
			{
				this.cmdDisconnect_Click(sender,e);
			}
			if(e.Button.Equals(this.tlbUpDir) == true)
			{
				if(this.tbcFTP.SelectedIndex == 1)
				{
					this.cmdLocalUp_Click(sender,e);
				}
				else if(this.tbcFTP.SelectedIndex == 2)
				{
					this.cmdRemoteUp_Click(sender,e);
				}
			}
			if(e.Button.Equals(this.tlbAbout) == true)
			{
				this.mnuAbout_Click(sender,e);
			}
		}

		#endregion

		#region Helper Methods
		/// <summary>
		/// Cuts at the last "\r". Text longer than 39 characters is split over two status lines,
		/// and the newest line is selected so it scrolls into view.
		/// </summary>
		public static void setStatus(string status)
		{
			if(status.LastIndexOf("\r") != -1)
			{
				status = status.Substring(0,status.LastIndexOf("\r"));
			}
			//Some responses are way to long to display in one line.
			if(status.Length > 39)
			{
				frmMain.lstStatus.Items.Add(status.Substring(0,39));
				frmMain.lstStatus.Items.Add(status.Substring(39));
			}
			else
			{
				frmMain.lstStatus.Items.Add(status);
			}
			frmMain.lstStatus.SelectedIndex = (frmMain.lstStatus.Items.Count - 1);
			
		}

		public static void setProgress(int iteration)
		{
			// Values above the maximum are ignored, so a block count larger than the estimate does
			// not throw.
			if(iteration <= pgbProgress.Maximum)
			{
				pgbProgress.Value = iteration;
			}
		}

		// A remote entry name may only name an item directly inside the local folder.
		private static bool isLocalName(string name)
		{
			return name != null && name != "." && name != ".." &&
				name.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) == -1;
		}

		/*
		 * This method takes care of updating the remote file listing and handling sorting and icon images.
		*/
		private void updateRemoteListView(string[] fileNames)
		{
		

			string joinedReply = "";
			// A five-word reply that joins to the no-files message means an empty folder. The view
			// is cleared and the arrays are left as they were.
			if(fileNames.Length == 5)
			{
				joinedReply = fileNames[0] + 
					fileNames[1] + 
					fileNames[2] + 
					fileNames[3] + 
					fileNames[4];
			}

			if(joinedReply != "Nofilesincurrentdirectory.")
			{
				this.lvwRemote.Items.Clear();
				this.mRemoteFileArray.Clear();
				this.mRemoteDirArray.Clear();
				this.mRemoteLinkArray.Clear();
				this.mListArray.Clear();

				//dir listing.
				foreach(string fileName in fileNames)
				{
					//Some weird servers send status mesages on the list command.
					if(mServerType != "ERROR")
					{
						// The fifth character of the server type selects the parser: "U" means
						// Unix-style listings, anything else means DOS style.
						if(mServerType.Substring(4,1) == "U")
						{
							//parse the entry in unix mode.
							mListArray.Add(parseUnix(fileName));
						}
						else
						{
							//parse the entry in ms mode
							mListArray.Add(parseDos(fileName));
						}
					}
				}
				/*
				 * Once we have the list split up correctly we will loop through it and insert
				 * the right items into the sorted arrays.
				 */
				foreach(clsServerListParse info in mListArray)
				{

					//This may seems stupid we don't want to add garbage into the list
					if(info.fileName != "" & info.fileName != "DISCARD ME")
					{
						//can only be file.
						if(info.isDirectory)
						{
							mRemoteDirArray.Add(info.fileName);
						}
						else if(info.isDirectory == false)
						{
							// A leading 'l' in the permissions marks a symbolic link. DOS entries have
							// no permissions and are files.
							if(info.permission != null && info.permission[0] == 'l')
							{
								//add to link list.
								mRemoteLinkArray.Add(info.fileName);
							}
							else
							{	//Local file
								mRemoteFileArray.Add(info.fileName + "##" + info.size);
							}
						}
					}

				}

				//Now we fix up the list and insert it properly.
				sortRemoteListview();
				
			}
			else
			{
				this.lvwRemote.Items.Clear();
			}
		}

		/*
		 * This is just a real simple sorting routine to get my desired results.  
		 * The idea is that folders show up first, then links, then files!
		 */
		private void sortRemoteListview()
		{
			try
			{

				string val;
				ListViewItem item;

				this.mRemoteDirArray.Sort();
				foreach(String remoteVal in mRemoteDirArray)
				{
					item = new ListViewItem(remoteVal);
					item.ImageIndex = 0;
					this.lvwRemote.Items.Add(item);
				}
			
				this.mRemoteLinkArray.Sort();
				foreach(string remoteVal in mRemoteLinkArray)
				{
					// Drops " -> target" and the space before the arrow, leaving just the link
					// name.
					val  = remoteVal.Substring(0,remoteVal.IndexOf("->") - 1);
					item = new ListViewItem(val);
					item.ImageIndex = 1;
					this.lvwRemote.Items.Add(item);
				}

				// Ordinary string sort on "name##size", so the order is by name.
				this.mRemoteFileArray.Sort();
				foreach(string remoteVal in mRemoteFileArray)
				{
					//drop the calculated values to the second array position
					val                = remoteVal.Substring(0,remoteVal.IndexOf("##"));
					item               = new ListViewItem(val);
					decimal size       = decimal.Parse(remoteVal.Substring(remoteVal.IndexOf("##") + 2));
					string type        = "B";
					if(size > 1024)
					{
						size     = size / 1024;
						type     = "KB";
					}
					if(size > 1024)
					{
						size    = size / 1024;
						type    = "MB";
					}
					size = decimal.Round(size, 2);
					item.SubItems.Add(size.ToString() + " " + type);
					item.ImageIndex = 2;
					this.lvwRemote.Items.Add(item);
				}

			}
			catch(Exception ex)
			{
				clsApp.MsgOKOnly(ex.Message);
			}
		}

		/*
		 * This is a recursive method that is used to brower existing directories to inserting
		 * files and subdirs into folders that already exist on the filesystem.
		 */
		private void recursiveDirDelete(String dirName)
		{

			// Works inside dirName and never climbs back out itself. The caller calls upDir
			// afterwards.
			this.mFtp.changeDir(dirName);
			string[] fileNames = this.mFtp.getFileList("details");
			ArrayList listItems = new ArrayList();
			foreach(string fileName in fileNames)
			{
				if(mServerType != "ERROR")
				{
					if(mServerType.Substring(4,1) == "U")
					{
						//parse the entry in unix mode.
						listItems.Add(parseUnix(fileName));
					}
					else
					{
						//parse the entry in ms mode
						listItems.Add(parseDos(fileName));
					}
				}
			}


			/*
			 * Once we have the list split up correctly we will loop through it and insert
			 * the right items into the sorted arrays.
			 */
			foreach(clsServerListParse info in listItems)
			{
				//This may seems stupid we don't want to add garbage into the list
				if(info.fileName != "" & info.fileName != "DISCARD ME")
				{
					//can only be file.
					if(info.isDirectory)
					{
						// Subfolders get the same delete-or-empty-and-retry treatment as the top
						// folder.
						if(!this.mFtp.deleteRemoteDir(info.fileName ))
						{
							this.recursiveDirDelete(info.fileName);
							this.mFtp.upDir();
							this.mFtp.deleteRemoteDir(info.fileName);

						}
					}
					else
					{
						this.mFtp.deleteRemoteFile(info.fileName);
					}
				}
			}


		}

	
		/*
		 * This is a recursive method that is used to brower existing directories to inserting
		 * files and subdirs into folders that already exist on the filesystem.
		 */
		private void recursiveDownload(String directoryName, String callingFrom)
		{

			// Each call goes one remote level down and calls upDir once before it returns.
			this.mRecursionCount++;
			this.mFtp.changeDir(directoryName);
			string[] fileNames = this.mFtp.getFileList("details");
			ArrayList listItems = new ArrayList();
			foreach(string fileName in fileNames)
			{
				if(mServerType != "ERROR")
				{
					if(mServerType.Substring(4,1) == "U")
					{
						//parse the entry in unix mode.
						listItems.Add(parseUnix(fileName));
					}
					else
					{
						//parse the entry in ms mode
						listItems.Add(parseDos(fileName));
					}
				}
			}


			/*
			 * Once we have the list split up correctly we will loop through it and insert
			 * the right items into the sorted arrays.
			 */
			foreach(clsServerListParse info in listItems)
			{
				// Entries that would not name one local item are skipped before anything is
				// written.
				if(!isLocalName(info.fileName))
				{
					continue;
				}
				this.pnlProgress.Visible = true;
				this.tbpRemote.Controls.Add(this.pnlProgress);
				this.pnlProgress.BringToFront();
				this.lblProgress.Text = "Downloading...";
				this.tbpRemote.Refresh();
			
				if(info.isDirectory)
				{
					
					System.IO.Directory.CreateDirectory(this.lblLocalPath.Text + "\\" + System.IO.Path.GetFileName(info.fileName));
					// The local path goes one level deeper for the child call and is restored
					// when the call returns.
					this.lblLocalPath.Text = this.lblLocalPath.Text + "\\" + info.fileName;
					this.recursiveDownload(info.fileName, this.lblLocalPath.Text);
					this.lblLocalPath.Text = callingFrom;
				}
				/*
				 * We do not want to attempt to write files with dates or grabbage, this could cause exceptions
				 * or the wrong files to be written.
				*/
				else if(info.fileName != "" & info.fileName != "DISCARD ME")
				{
					// Compares the current remote folder with the last segment of the local
					// target. If they differ, it steps up once before downloading.
					string tempRemotePath             = @"\" + mFtp.getRemotePath();
					string tempCallPath               = callingFrom.Substring(callingFrom.LastIndexOf(@"\"));

					if(tempRemotePath != tempCallPath)
					{
						this.mFtp.upDir();
					}
					
					if(this.mRecursionCount < 2)
					{
						this.lblFile.Text = info.fileName;
						this.tbpRemote.Refresh();
						if(info.size > clsFtpConnection.cmBlockSize)
						{
							pgbProgress.Maximum      = (info.size/clsFtpConnection.cmBlockSize);
						}
						else
						{
							pgbProgress.Maximum      = 1;
						}
						 
						this.mFtp.download(info.fileName, callingFrom + @"\" + info.fileName);
					}
					else
					{
						this.lblFile.Text = info.fileName;
						this.tbpRemote.Refresh();
						if(info.size > clsFtpConnection.cmBlockSize)
						{
							pgbProgress.Maximum      = (info.size/clsFtpConnection.cmBlockSize);
						}
						else
						{
							pgbProgress.Maximum      = 1;
						}
						
						this.mFtp.download(info.fileName, callingFrom + @"\" + info.fileName);
					}
				}
			}

			// Leaves the folder entered at the start, then refreshes both views.
			this.mFtp.upDir();
			this.lblLocalPath.Text = this.lblLocalPath.Text.Replace(@"\\", @"\");
			loadFiles(this.lblLocalPath.Text);
			string[] strFileListing = mFtp.getFileList("details");
			updateRemoteListView(strFileListing);
			
		}

		private void recursiveUpload(string directoryName, string callingFrom)
		{
			this.mRecUpCount++;

			try
			{
				Cursor.Current = Cursors.WaitCursor;
				string baseDirName;
				// The first call receives a bare folder name. Later calls receive full local paths
				// and use only their last segment on the remote side.
				if(this.mRecUpCount < 2)
				{
					baseDirName = directoryName;
					this.lblRemotePath.Text = this.lblRemotePath.Text + @"\" + directoryName;
					this.lblLocalPath.Text = this.lblLocalPath.Text + @"\" +  directoryName;
					mFtp.changeDir(directoryName);
				}
				else
				{
					baseDirName = System.IO.Path.GetFileName(directoryName);
					this.lblRemotePath.Text = this.lblRemotePath.Text + @"\" + baseDirName;
					this.lblLocalPath.Text = directoryName;
					mFtp.changeDir(baseDirName);
				}

				// Collapses the doubled separators produced when the path already ended in "\".
				this.lblLocalPath.Text = this.lblLocalPath.Text.Replace(@"\\", @"\");

				string[] files = System.IO.Directory.GetFiles(this.lblLocalPath.Text);
				string[] dirs = System.IO.Directory.GetDirectories(this.lblLocalPath.Text);
				

				foreach(string filename in files)
				{
					
					System.IO.FileInfo info           = new System.IO.FileInfo(filename);
					this.lblFile.Text                 = filename;
					this.tbpLocal.Refresh();
					// A file of 2 GB or more would overflow this int cast.
					int iSize                         = (int)info.Length;
					if(iSize > clsFtpConnection.cmBlockSize)
					{
						pgbProgress.Maximum      = (iSize/clsFtpConnection.cmBlockSize);
					}
					else
					{
						pgbProgress.Maximum      = 1;
					}
					
					mFtp.upload(filename);	
				}
				
				foreach(string dir in dirs)
				{
					string subDirName                 = System.IO.Path.GetFileName(dir);
					// Makes sure the new subfolder is created inside this call's remote folder.
					if(mFtp.getRemotePath() != baseDirName)
					{
						mFtp.changeDir(baseDirName);
					}
					mFtp.makeDir(subDirName);
					recursiveUpload(dir,directoryName);
					// Comes back up from the child folder, as cmdRemoteUp_Click does.
					mFtp.upDir();
					this.lblRemotePath.Text = this.lblRemotePath.Text.Substring(0,this.lblRemotePath.Text.LastIndexOf(@"\"));
				}
			}

			catch(Exception ex)
			{
				clsApp.MsgOKOnly(ex.Message);
			}
			finally
			{

				// On return the local view shows the parent of the folder just processed.
				if (this.lblLocalPath.Text != cmRootFolders)
				{
					System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(this.lblLocalPath.Text);
					string previousDir = dirInfo.Parent.ToString();
					loadFiles(previousDir);
				}

				this.lblCurrentRemotePath.Text = this.lblRemotePath.Text;
			}
		}

		/*
		 * This method uses a string tokenizer to get around the fact that there is no
		 * specfication for directory listing format.  Thus we need to write our own
		 * prser for the responses.
		 * 
		 * break down the directory listing elements (it's tokenized by spaces).
		 * 1) directory listing
		 * 2) link count
		 * 3) owner
		 * 4) group
		 * 5) file size
		 * 6) Date/Time Modified , if over a year the year is substituted for the time.
		 * 7) filename, no spaces allowed in name.
		*/
		private clsServerListParse parseUnix(string entry)
		{

			//Common size for unix listing.
			clsServerListParse info;
			// Lines of 25 characters or fewer, such as totals or greetings, and lines of fewer than
			// nine fields become a "DISCARD ME" placeholder.
			if(entry.Length > 25 && entry.Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries).Length > 8)
			{
			
				string[] array  = new string[8];
				int i           = 0;
				info            = new clsServerListParse();

				// This grabs the first token position in the string.
				int pos         = entry.IndexOf(' ');
				// Takes the first eight space-separated fields. The rest is the file name, so
				// names containing spaces stay whole.
				while(i < array.Length)
				{
					//We get the first token.
					array[i]      = entry.Substring(0,pos);

					//Take the element off the list.
					entry         = entry.Substring(pos);

					//Clean up any extra spaces.
					entry         = entry.Trim();
					i++;
					
					//Reassign the position to the next spot.  (since we dropped the 
					//old element.
					pos           = entry.IndexOf(' ');
				}
				//Who cares about the link count :-)
				info.fileName   = entry;
				info.permission = array[0];
				info.owner      = array[2];
				info.group      = array[3];
				// Field 4 is the size. A non-numeric value throws, which aborts the whole listing.
				info.size       = System.Convert.ToInt32(array[4]);
				info.date       = array[5] + ' ' + array[6] + ' ' + array[7];
				//1st character is our directory indicator.
				info.isDirectory = (info.permission[0] == 'd');


				return info;
			}
			else
			{
				//We need to trap large greetings without crashing.
				//This will at least put the greeting in the lower display box.
				info = new clsServerListParse();
				info.fileName = "DISCARD ME";
				return info;
			}
		}

		private clsServerListParse parseDos(string entry)
		{
			/*
		 * break down the directory listing elements (it's tokenized by spaces).
		 * 1) date
		 * 2) time
		 * 3) <DIR> or file size
		 * 4) filename
		 */
			clsServerListParse info = new clsServerListParse();
			try
			{
				//Only four parts for this one.
				string[] array  = new string[3];
				int i           = 0;
				
				// This grabs the first token position in the string.
				int pos         = 0;
				pos = entry.IndexOf(' ');
				while(i < array.Length)
				{
					//We get the first token.
					array[i]      = entry.Substring(0,pos);

					//Take the element off the list.
					entry         = entry.Substring(pos);

					//Clean up any extra spaces.
					entry         = entry.Trim();
					i++;
					
					//Reassign the position to the next spot.  (since we dropped the 
					//old element.
					pos           = entry.IndexOf(' ');
				}
				info.fileName   = entry;
				if(array[2] != "<DIR>")
				{
					info.size       = System.Convert.ToInt32(array[2]);
				}
				info.date       = array[0] + ' ' + array[1];
				info.isDirectory = (array[2] == "<DIR>");

			}
			catch
			{
				// A malformed line gives a "DISCARD ME" placeholder, as in parseUnix.
				info = new clsServerListParse();
				info.fileName = "DISCARD ME";
			}
			
			return info;
		}


		#endregion


		private void fileSave()
		{

			// A relative file name, so the host file is written in the current directory. The
			// whole file is rewritten from mFtpHostArray on each save.
			System.IO.TextWriter output = new System.IO.StreamWriter(cmFileName);
			try
			{
				foreach(clsFtpHost ftpHost in mFtpHostArray)
				{
					output.WriteLine(ftpHost.Serialize());
				}
			}
			catch(Exception ex)
			{
				clsApp.MsgOKOnly("Error during save. " + ex.Message);
			}
			finally
			{
				output.Close();
			}
		}

		private void fileOpen()
		{
			if(System.IO.File.Exists(cmFileName))
			{
				// One serialized host per line. Combo order matches mFtpHostArray, and the
				// selection handler relies on that.
				mFtpHostArray.Clear();
				System.IO.TextReader input = null;

				try
				{
					input = new System.IO.StreamReader(cmFileName);
					
					string readLine;
					readLine = input.ReadLine();
					while(readLine != null)
					{
						clsFtpHost ftpHost = new clsFtpHost();
						ftpHost.Deserialize(readLine);
						mFtpHostArray.Add(ftpHost);
						readLine = input.ReadLine();
					}
					this.loadCombo();
				}
				catch(Exception ex)
				{
					clsApp.MsgOKOnly("Error reading from file " + cmFileName + ". " + ex.Message);
				}

				finally
				{
					// Closes the reader, once opened, in every case, including after an error.
					if(input != null)
					{
						input.Close();
					}
				}

			}
		}


		private void loadCombo()
		{
			cboRemoteHost.Items.Clear();
			foreach(clsFtpHost ftpHost in mFtpHostArray)
			{
				cboRemoteHost.Items.Add(ftpHost.remoteHost + "," + ftpHost.username);
			}
		}

		private void cboRemoteHost_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			clsFtpHost ftpHost    = new clsFtpHost();
			try
			{
				// A combo index maps straight into mFtpHostArray.
				ftpHost               = (clsFtpHost)mFtpHostArray[cboRemoteHost.SelectedIndex];
				txtRemoteHost.Text    = ftpHost.remoteHost;
				txtPort.Text          = ftpHost.port.ToString();
				txtUserName.Text      = ftpHost.username;
				txtPassword.Text      = ftpHost.password;
				mComboUsed            = true;
			}
			catch(Exception ex)
			{
				clsApp.MsgOKOnly(ex.Message);
			}
		}

		private bool ValidateForm()
		{
			// An empty user becomes "anonymous" with a default password. A named user must supply
			// a password.
			if(this.txtUserName.Text == "")
			{
				this.txtUserName.Text = "anonymous";
			}
			if(this.txtPassword.Text == "" & this.txtUserName.Text == "anonymous")
			{
				this.txtPassword.Text = "user@name.domain";
			}
			else if(this.txtPassword.Text == "")
			{
				clsApp.MsgOKOnly("You must enter a password.");
				this.txtPassword.Focus();
				return false;
			}


			if(this.txtPort.Text == "")
			{
				this.txtPort.Text = "21";
			}
			else
			{
				try
				{
					// A port that fails to parse shows a message and stops the connect.
					int.Parse(this.txtPort.Text);
				}
				catch
				{
					clsApp.MsgOKOnly("You must enter a valid number for the port.");
					this.txtPort.Focus();
					return false;
				}
			}

			if(this.txtRemoteHost.Text == "")
			{
				clsApp.MsgOKOnly("You must specify a host to connect to.");
				this.txtRemoteHost.Focus();
				Cursor.Current = Cursors.Default;
				return false;
			}
			else
			{
				return true;
			}
		}
	}
}
