/*
 * Runs a hidden tray window that holds the preferences for a rotating desktop background. The
 * constructor loads stored settings into the controls, registers a Ctrl+Alt+J hotkey, applies the
 * active background and hooks a one-second timer. Each tick compares the clock with
 * Program.def.nextFeedUpdate and nextBackgroundUpdate to start feed updates and automatic changes,
 * and it cycles the tray icon while downloads run. A right click on the tray icon builds a submenu
 * for each current background, with rating, refresh, reject and link entries, and a left click
 * opens the preferences. Edits mark the form dirty; Save writes the controls back to the settings
 * and reapplies the background, while Cancel and Quit ask to save first. Static fields let other
 * code show balloon tips and swap icons, and icon swaps are marshalled onto the form's thread.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using System.Globalization;
using System.Configuration;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace Obnolin
{
public class MainForm : Form
{
	private const int TRIAL_DAYS = 10;
	
	/// <summary>
	/// thisType and owner must be set before anything calls the static icon helpers, and
	/// taskbarIcon can only be taken after InitializeComponent has created notifyIcon.
	/// </summary>
	public MainForm()
	{
		Visible = false;
		thisType = GetType();
		owner = this;
		
		//
		// The InitializeComponent() call is required for Windows Forms designer support.
		//
		InitializeComponent();
		
		taskbarIcon = notifyIcon;
		taskbarMenu = iconContextMenu;
		
		
		// This runs while the form is hidden, so the control handlers it sets off leave isDirty
		// unchanged. Its RegisterHotKey call reads Handle, which creates the window handle.
		hideFormAndLoadSettings();
		
		// On every run but the first, the wallpaper is cleared and the stored active background is
		// applied again.
		if (!Program.def.firstRun) {
			Wallpaper.Clear();
			BackgroundsController.setActiveBackground();
		}
		
		Program.def.SettingsSaving += new SettingsSavingEventHandler(def_SettingsSaving);
		Program.def.SettingChanging += new SettingChangingEventHandler(def_SettingChanging);
		
		Program.def.nextBackgroundUpdate = DateTime.Now.AddHours(8);	// set the timer to go off in 8 hours just incase which is well after the login-shadow has disappeared
		// The designer enables this timer with a 1000 ms interval, so backgroundTimer_Tick runs
		// about once a second from here on.
		backgroundTimer.Tick += new EventHandler(backgroundTimer_Tick);
		
		// A change to the resolution or to the set of monitors reapplies the active background so
		// it fits the new layout.
		Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
	}
	
	void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
	{
		BackgroundsController.setActiveBackground();
	}
	
	// status message fetch notification when the status bar updates
	
	public event EventHandler ChangeStatus = delegate { };
	
	/// <summary>
	/// Copies the incoming statusMessage value into the status label, which in turn raises
	/// statusLabel_TextChanged. ChangeStatus starts with an empty handler, so the null test passes
	/// even when nobody has subscribed.
	/// </summary>
	protected virtual void OnChangeStatus(System.Object sender, SettingChangingEventArgs e) 
	{ 
		if (ChangeStatus != null) {
			statusLabel.Text = e.NewValue.ToString();
		}
	}
	
	void MainForm_Load(object sender, EventArgs e)
	{
		awakeFromNib();
	}
	
	/// <summary>
	/// Runs from Load. It fills the version label from the assembly's product version.
	/// </summary>
	private void awakeFromNib()
	{
		if (Program.def.showMenuBarItem) {
			notifyIcon.Visible = true;
		}
		versionLabel.Text = "Obnolin for Windows BETA Version " + Application.ProductVersion;
	}
	
	/// <summary>
	/// Does nothing while the preferences are shown. The sender test is true when the sender's type
	/// is ToolStripMenuItem or one of its base types, so menu clicks get balloon handling and timer
	/// ticks do not. A null result only reschedules nothing, and a menu click then explains why.
	/// </summary>
	private void changeBackground(object sender, Direction direction)
	{
		if (Visible) {
			return;
		}
		try {
			Background b = BackgroundsController.setNextBackground(direction);
			// A change from the menu dismisses its "Fetching" balloon before an error balloon
			// can take its place.
			if (sender.GetType().IsInstanceOfType(quitToolStripMenuItem)) {
				hideBalloonTip();
			}
			if (b != null) {
				scheduleNextUpdate();
			} else if (sender.GetType().IsInstanceOfType(quitToolStripMenuItem)) {
				try {
					ToolStripDropDownItem item = (ToolStripDropDownItem)sender;
					showBalloonTip("You are not connected to the internet and have no local backgrounds to display");
				} catch {
				}
			}
		} catch (DttImageNotFoundException ex) {
			// Image-not-found errors propagate to the menu handler or the timer tick. Every other
			// exception stops here and is logged only when the change came from the menu.
			throw ex;
		} catch (Exception ex) {
			if (sender.GetType().IsInstanceOfType(quitToolStripMenuItem)) {
				DTSettings.log(ex);
				hideBalloonTip();
			}
		}
	}
	
	/// <summary>
	/// changeInterval is read as seconds: 900 puts the next automatic change 15 minutes from now.
	/// </summary>
	private void scheduleNextUpdate()
	{
		Program.def.nextBackgroundUpdate = DateTime.Now.AddSeconds(Program.def.changeInterval);
	}
	
	private void playPause(object sender, EventArgs e)
	{
	}
	
	private void selectCategory(object sender, EventArgs e)
	{
	}
	
	private void terminateApplication(object sender, EventArgs e)
	{
	}
	
	private void fetchSelectedFeed(object sender, EventArgs e)
	{
	}
	
	private void fetchCheckedFeeds(object sender, EventArgs e)
	{
	}
	
	private void showTrayIcon(string filename)
	{
	}
	
	private void showSelectedIcon()
	{
		showTrayIcon("menubar-selected");
	}
	
	private void openPreferences(object sender, EventArgs e)
	{
		openPreferences();
	}
	
	/// <summary>
	/// Settings are saved before the form appears. The designer creates the form at Opacity 0 so it
	/// never flashes while hidden, and this call makes it opaque. Showing the form raises
	/// VisibleChanged, which reloads the feed list.
	/// </summary>
	public void openPreferences()
	{
		Program.def.Save();
		Opacity = 100;
		showSelectedIcon();
		Visible = true;
		Activate();
	}
	
	private void checkForUpdates(object sender, EventArgs e)
	{
	}
	
	private void setChecksForUpdates(bool check)
	{
		Program.def.setObjectForKey(check, "updatecheck");
	}
	
	private void setMirrorScreens(int mirror)
	{
		Program.def.setObjectForKey(mirror, "mirrorScreens");
	}
	
	/// <summary>
	/// Runs before the new value is stored, so it reads e.NewValue. Only statusMessage has an
	/// effect here.
	/// </summary>
	private void def_SettingChanging(object sender, SettingChangingEventArgs e)
	{
		switch (e.SettingName) {
			case "imageName":
			
			break;
			case "statusMessage":
				OnChangeStatus(sender, e);
			break;
		}
	}
	
	private void def_SettingsSaving(object sender, System.ComponentModel.CancelEventArgs e)
	{
	}
	
	
	private bool m_isRegistered;
	
	private bool isRegistered
	{
		get { return m_isRegistered; }
		set { m_isRegistered = value; }
	}
	
	/// <summary>
	/// These are Win32 imports from user32. The MOD_ constants below are the flags they take,
	/// combined with bitwise OR, and WM_HOTKEY is the message Windows posts when the hotkey is
	/// pressed.
	/// </summary>
	[DllImport("user32.dll")]
	public static extern bool RegisterHotKey(
		IntPtr hWnd,
		int id,
		int fsModifiers,
		int vlc);
	[DllImport("user32.dll")]
	public static extern bool UnregisterHotKey(
		IntPtr hWnd,
		int id);
	
	// Modifiers:
	public static int MOD_ALT      = 0x0001;
	public static int MOD_CONTROL  = 0x0002;
	public static int MOD_SHIFT    = 0x0004;
	public static int MOD_WIN      = 0x0008;
	public static int WM_HOTKEY    = 0x0312;
	
	
	/// <summary>
	/// Every message, WM_HOTKEY included, is passed on to the base form.
	/// </summary>
	protected override void WndProc(ref Message m)
	{
		int num = (int)m.Msg; // num is used to quickly watch incoming messages in the debugger
		
		base.WndProc(ref m);
	}
	
	private bool _isDirty;
	private bool needsRandomization;
	
	/// <summary>
	/// The setter only acts while the form is visible. Controls that are filled while the form is
	/// hidden therefore never mark it dirty, and a true or false value both enable Save.
	/// </summary>
	private bool isDirty
	{
		get { return _isDirty; }
		set {
			if (Visible) {
				_isDirty = value;
				okayButton.Enabled = true;
			}
		}
	}
	
	/// <summary>
	/// NotifyIcon has no call that dismisses a balloon, so the icon is hidden and shown again to
	/// remove it.
	/// </summary>
	public static void hideBalloonTip()
	{
		taskbarIcon.Visible = false;
		taskbarIcon.Visible = true;
	}
	
	/// <summary>
	/// Uses a 30000 ms timeout.
	/// </summary>
	public static void showBalloonTip(string message)
	{
		showBalloonTip(message, 30000);
	}
	
	public static void showBalloonTip(string message, int timeout)
	{
		taskbarIcon.BalloonTipText = message;
		taskbarIcon.ShowBalloonTip(timeout);
	}
	
	public static void showBalloonTipError(string message, string title)
	{
		taskbarIcon.ShowBalloonTip(0, title, message, ToolTipIcon.Error);
	}
	
	/// <summary>
	/// Reads are trimmed, so a saved name or serial loses any surrounding whitespace.
	/// </summary>
	private string userName
	{
		get { return userNameTextBox.Text.Trim(); }
		set { userNameTextBox.Text = value; }
	}
	
	private string serial
	{
		get { return serialTextBox.Text.Trim(); }
		set { serialTextBox.Text = value; }
	}
	
	/// <summary>
	/// Called from the constructor and again after Cancel, so the hotkey registration, with the
	/// type's hash code as its id, is repeated each time. The controls are refilled from
	/// Program.def while the form is hidden.
	/// </summary>
	private void hideFormAndLoadSettings()
	{
		RegisterHotKey(this.Handle,
			GetType().GetHashCode(), MOD_ALT | MOD_CONTROL, (int)Keys.J);
		
		
		Visible = false;
		needsRandomization = false;
		startAtLoginCheckbox.Checked = Program.def.startAtLogin;
		userName = Program.def.userName;
		serial = Program.def.serial;
		// timerType must be from 0 to 4 to match the five units, and selectedTimeValue must lie
		// within the selector's current range; otherwise these setters throw
		// ArgumentOutOfRangeException.
		timerTypeCombo.SelectedIndex = Program.def.timerType;
		timeValueSelector.Value = (decimal)Program.def.selectedTimeValue;
		if (Program.def.multipleDisplays) {
			screensCombo.Enabled = true;
			// Index 0 is the same image on every screen and index 1 is a different image on each,
			// matching the order of the designer items.
			screensCombo.SelectedIndex = Program.def.sameImageAllScreens ? 0 : 1;
		}

		 
		autoChangeCheckbox.Enabled = false;
		autoChangeCheckbox.Checked = Program.def.autochangeFlag;
		autoChangeCheckbox.Enabled = true;
		
		checkForUpdatesCheckbox.Enabled = false;
		checkForUpdatesCheckbox.Checked = Program.def.updateCheck;
		checkForUpdatesCheckbox.Enabled = true;

		forceClearCheckbox.Enabled = false;
		forceClearCheckbox.Checked = Program.def.forceClear;
		forceClearCheckbox.Enabled = true;
		
	}
	
	/// <summary>
	/// Returns true when the caller may go on: the form is not dirty, the user chose Yes
	/// (okayButton_Click saves and hides), or the user chose No (Reload drops unsaved changes and
	/// the dirty flag is cleared). Cancel, or closing the dialog, returns false.
	/// </summary>
	bool saveConfirmation(object sender, EventArgs e)
	{
		if (isDirty) {
			DialogResult choice = MessageBox.Show("Do you want to save your changes?", "The form has changed", MessageBoxButtons.YesNoCancel);
			switch (choice) {
				case DialogResult.Yes:
					okayButton_Click(sender, e);
				break;
				case DialogResult.No:
					Program.def.Reload();
					isDirty = false;
				break;
				default:
					return false;
			}
		}
		return true;
	}
	
	void cancelButton_Click(object sender, EventArgs e)
	{
		if (saveConfirmation(sender, e)) {
			hideFormAndLoadSettings();
		}
	}
	
	/// <summary>
	/// The steps run in order: copy the controls into the settings, fix up auto-change, update the
	/// startup link, save, store the feed flags, randomize if needed, hide, then rebuild and
	/// reapply the backgrounds.
	/// </summary>
	void okayButton_Click(object sender, EventArgs e)
	{
		Program.def.userName = userName;
		Program.def.serial = serial;
		
		Program.def.startAtLogin = startAtLoginCheckbox.Checked;
		Program.def.autochangeFlag = autoChangeCheckbox.Checked;
		Program.def.timerType = timerTypeCombo.SelectedIndex;
		Program.def.selectedTimeValue = (double)timeValueSelector.Value;
		// The combo is set only with several displays; with one, the setting stays as it is.
		if (Program.def.multipleDisplays) {
			Program.def.sameImageAllScreens = (screensCombo.SelectedIndex == 0);
		}
		Program.def.updateCheck = checkForUpdatesCheckbox.Checked;
		Program.def.forceClear = forceClearCheckbox.Checked;
		
		if (autoChangeCheckbox.Checked) {
			// A zero interval switches auto-change off. Any other value restarts the countdown
			// from now.
			if (timeValueSelector.Value == 0) {
				Program.def.autochangeFlag = false;
			} else {
				Program.def.nextBackgroundUpdate = DateTime.Now.AddSeconds(Program.def.changeInterval);
			}
		}
		Link.Update(Environment.SpecialFolder.Startup, Application.ExecutablePath, "Obnolin", startAtLoginCheckbox.Checked);
		Program.def.Save();
		
		// This must happen before Hide, because isDirty ignores writes once the form is hidden.
		isDirty = false;
		// save settings
		int i;
		// Each feed is marked as used exactly when its index is among CheckedIndices. With three
		// feeds and indices 0 and 2 checked, feeds 0 and 2 are used and feed 1 is not.
		for (i=0; i<categoriesListBox.Items.Count; i++) {
			Feed f = (Feed)categoriesListBox.Items[i];
			FeedsController.setFeedUseFlag(((Feed)categoriesListBox.Items[i]).id, categoriesListBox.CheckedIndices.Contains(i));
		}
		
		// Model.randomize runs on the UI thread. Controls holds only top-level controls, so the
		// tab's list and timer controls are disabled one by one. Disabling the list also shows the
		// wait panel, and the status strip is re-enabled so its message stays readable.
		if (needsRandomization) {
			foreach (Control c in Controls) {
				c.Enabled = false;
			}
			categoriesListBox.Enabled = false;
			timerTypeCombo.Enabled = false;
			timeValueSelector.Enabled = false;
			
			statusStrip.Enabled = true;
			statusLabel.Text = "Randomizing selections...";
			Model.randomize();
			// Lets pending window messages, such as painting the status text, run before the
			// controls are enabled again.
			Application.DoEvents();
			foreach (Control c in Controls) {
				c.Enabled = true;
			}
			categoriesListBox.Enabled = true;
			timerTypeCombo.Enabled = true;
			timeValueSelector.Enabled = true;
		}

		
		Hide();
		
		// Rebuilds the collection from the first display's image with the screen mode just saved,
		// so a switch between one image and one per screen takes effect at once.
		if (Program.def.backgrounds != null) {
		Program.def.backgrounds = new BackgroundCollection((Background)Program.def.backgrounds.firstDisplay, Program.def.sameImageAllScreens);
		BackgroundsController.setActiveBackground();
		}
	}

	void startStopButton_Click(object sender, EventArgs e)
	{
	}
	
	
	/// <summary>
	/// Shared by the Quit menu item and the exit button. The icon is hidden before exiting so it
	/// does not stay behind in the notification area.
	/// </summary>
	void exitProgram(object sender, EventArgs e)
	{
		
		if (saveConfirmation(sender, e)) {
			notifyIcon.Visible = false;
			Application.Exit();
		}
	}

	
	void startAtLoginCheckbox_CheckedChanged(object sender, EventArgs e)
	{
		bool check = ((CheckBox)sender).Checked;
	}

	
	/// <summary>
	/// The balloon appears first, and changeBackground then removes it because the sender is a menu
	/// item.
	/// </summary>
	void nextBackgroundToolStripMenuItem_Click(object sender, EventArgs e)
	{
		showBalloonTip("Fetching next...");
		changeBackground(sender, Direction.Next);
	}

	
	void previousBackgroundToolStripMenuItem_Click(object sender, EventArgs e)
	{
		showBalloonTip("Fetching previous...");
		changeBackground(sender, Direction.Previous);
	}
	
	
	void autoChangeCheckbox_CheckedChanged(object sender, EventArgs e)
	{
		
		isDirty = true;
		
		timerTypeCombo.Enabled = autoChangeCheckbox.Checked;
		timeValueSelector.Enabled = autoChangeCheckbox.Checked;
	}

	
	/// <summary>
	/// The selected index is turned into an Intervals name, and the IntervalMaximums member with
	/// the same name gives the cap, so both enums must share member names. An index of -1 gives a
	/// null name, which makes Enum.Parse throw. The value is clamped before Maximum is lowered.
	/// </summary>
	void validateTimeControls(object sender, EventArgs e)
	{
		if (autoChangeCheckbox.Checked) {
			timerTypeCombo.Enabled = true;
			timeValueSelector.Enabled = true;
			int maximum = (int)Enum.Parse(typeof(IntervalMaximums), Enum.GetName(typeof(Intervals), timerTypeCombo.SelectedIndex));
			if (timeValueSelector.Value > maximum) {
				timeValueSelector.Value = maximum;
			}
			timeValueSelector.Maximum = maximum;
		} else {
			timerTypeCombo.Enabled = false;
			timeValueSelector.Enabled = false;
		}
	}
	
	
	/// <summary>
	/// Skips the whole tick, the icon toggle included, while feeds are updating or the tray menu is
	/// open.
	/// </summary>
	void backgroundTimer_Tick(object sender, EventArgs e)
	{
		if (FeedsController.isUpdating) {
			return;
		}
		if (iconContextMenu.Visible) {
			return;
		}
		
		// updateFeedsButton_Click sets nextFeedUpdate to the current time, so the next tick starts
		// the update.
		if (DateTime.Now > Program.def.nextFeedUpdate) {
			FeedsController.updateFeedsInBackground();
			
		}
		if (Visible) {
			// we are showing the preferences panel, this will delay the next update
			
			updateFeedsButton.Enabled = !FeedsController.isUpdating;
			if (DTSettings.internetAvailable) {
				offlineLabel.Text = "(online)";
			} else {
				offlineLabel.Text = "(offline)";
			}
		} else {
			// All four conditions must hold: auto-change on, the due time passed, not paused, and
			// not a remote session.
			if (Program.def.autochangeFlag && 
				DateTime.Now > Program.def.nextBackgroundUpdate && 
				!Program.def.pausedFlag &&
				!DTSettings.isRemoteSession)
			{
				changeBackground(sender, Direction.Next);
			}
		}
		
		// Runs once per tick, so the icon blinks about once a second while downloads run.
		toggleActiveIcon();
	}

	
	void preferencesToolStripMenuItem_Click(object sender, EventArgs e)
	{
		openPreferences(sender, e);
	}
	
	/// <summary>
	/// Raises the Validating events of the child controls each time the form is activated.
	/// </summary>
	void MainForm_Activated(object sender, EventArgs e)
	{
		ValidateChildren();
	}
	
	void MainForm_FormClosing(object sender, FormClosingEventArgs e)
	{
		
	}



	void startAtLoginCheckbox_Click(object sender, EventArgs e)
	{
		isDirty = true;
	}
	
	void autoChangeCheckbox_Click(object sender, EventArgs e)
	{
		isDirty = true;
	}
	
	void userNameTextBox_TextChanged(object sender, EventArgs e)
	{
		isDirty = true;
	}
	
	void serialTextBox_TextChanged(object sender, EventArgs e)
	{
		isDirty = true;
	}
	
	void screensCombo_SelectedIndexChanged(object sender, EventArgs e)
	{
		isDirty = true;
	}
	
	void timerTypeCombo_SelectionChangeCommitted(object sender, EventArgs e)
	{
		isDirty = true;
	}
	
	void timeValueSelector_ValueChanged(object sender, EventArgs e)
	{
		isDirty = true;
	}
	
	/// <summary>
	/// The list is disabled while it is refilled, so the ItemCheck events that Add raises for
	/// checked feeds neither mark the form dirty nor ask for randomization. Passing false leaves it
	/// disabled, which keeps the wait panel showing during a feed update.
	/// </summary>
	void updateFeedsList(bool endStatus)
	{
		categoriesListBox.Enabled = false;
		categoriesListBox.Items.Clear();
		ArrayList list = FeedsController.feedList();
		foreach (Feed o in list) {
			categoriesListBox.Items.Add(o, o.use);
		}
		categoriesListBox.Enabled = endStatus;
	}
	

	/// <summary>
	/// Also called when the update button's enabled state changes. While the preferences are open
	/// the tray menu is disabled; the right-click handler re-enables it once the form is hidden.
	/// </summary>
	void MainForm_VisibleChanged(object sender, EventArgs e)
	{
		if (Visible) {
			updateFeedsList(true);
			iconContextMenu.Enabled = !Visible;
			validateTimeControls(sender, e);
			showOpenIcon();
		} else {
			showNormalIcon();
		}
		Refresh();
	}
	
	/// <summary>
	/// Calls made before the constructor sets thisType are ignored. Calls from worker threads are
	/// re-posted to the form's thread. The icon is loaded as a manifest resource scoped to
	/// MainForm's namespace.
	/// </summary>
	private static void setTaskBarIcon(string iconName)
	{
		if (thisType != null && !string.IsNullOrEmpty(iconName)) {
			// Downloads run on worker threads; the icon belongs to the form's thread.
			if (owner.InvokeRequired) {
				owner.BeginInvoke(new Action<string>(setTaskBarIcon), iconName);
				return;
			}
			taskbarIcon.Icon = new Icon(thisType, iconName);
		}
	}
	
	/// <summary>
	/// While feeds or an image download, each call swaps between the active and normal icons.
	/// Otherwise the icon shows the last known connectivity state.
	/// </summary>
	private static void toggleActiveIcon()
	{
		if (FeedsController.isUpdating || Background.downloading) {
			if (activeIconDisplayed) {
				showNormalIcon();
			} else {
				showActiveIcon();
			}
			return;
		}
		if (DTSettings.lastConnectivityState) {
			showNormalIcon();
		} else {
			showUnavailableIcon();
		}
		return;
	}
	
	/// <summary>
	/// activeIconDisplayed lets toggleActiveIcon alternate; every other icon clears it.
	/// </summary>
	public static void showActiveIcon()
	{
		setTaskBarIcon("menubar-active.ico");
		activeIconDisplayed = true;
	}
	
	public static void showOpenIcon()
	{
		setTaskBarIcon("menubar-open.ico");
		activeIconDisplayed = false;
	}
	
	public static void showNormalIcon()
	{
		setTaskBarIcon("menubar-normal.ico");
		activeIconDisplayed = false;
	}
	
	public static void showUnavailableIcon()
	{
		setTaskBarIcon("menubar-unavail.ico");
		activeIconDisplayed = false;
	}

	
	bool hasCurrentImage()
	{
		return Program.def.backgrounds != null && Program.def.backgrounds.firstDisplay != null;
	}
	

	/// <summary>
	/// Holds the per-display entries added to the top of the tray menu on a right click and removed
	/// when the menu closes.
	/// </summary>
	private ToolStripMenuItem[] imageMenuItems;
	
	void iconContextMenu_VisibleChanged(object sender, EventArgs e)
	{
		if (iconContextMenu.Visible == false && Program.def.backgrounds != null) {
			for (int i=0; i<Program.def.backgrounds.Count; i++) {
				iconContextMenu.Items.Remove(imageMenuItems[i]);	
			}
		}
	}

	
	const string WAIT_MENU_TEXT = "Please wait...";
	
	/// <summary>
	/// Sets the tooltip, then the pause state; pausing is disabled in remote sessions. A right
	/// click rebuilds the per-image entries and a left click opens the preferences.
	/// </summary>
	void notifyIcon_Click(object sender, EventArgs e)
	{	
		if (FeedsController.isUpdating == false) {
			notifyIcon.Text = hasCurrentImage() ? Program.def.backgrounds.firstDisplay.menuDescription : WAIT_MENU_TEXT;
		} else {
			notifyIcon.Text = WAIT_MENU_TEXT;
		}
		
		pauseToolStripMenuItem.Enabled = false;
		pauseToolStripMenuItem.Checked = Program.def.pausedFlag;
		pauseToolStripMenuItem.Enabled = !DTSettings.isRemoteSession;
		
		// The handler is joined to NotifyIcon.MouseClick, whose MouseEventArgs make this cast hold.
		if (((MouseEventArgs)e).Button == MouseButtons.Right)
		{
			notifyIcon.ContextMenuStrip.Enabled = !Visible && !Background.downloading;
			if (Program.def.backgrounds != null) {
				
				if (!Program.def.sameImageAllScreens && Screen.AllScreens.Length > 1) {
					imageMenuItems = new ToolStripMenuItem[Screen.AllScreens.Length];
				} else {
					imageMenuItems = new ToolStripMenuItem[Screen.AllScreens.Length];
				}
				
				// For background i the submenu holds an optional artist link, Refresh (enabled
				// only online), Unrated, Reject and five rating entries. Each entry's Tag holds
				// that Background so the handlers know which image to act on, and the item is
				// inserted at index i above the fixed entries.
				for (int i=0; i<Program.def.backgrounds.Count; i++) {
					DTSettings.log(Program.def.backgrounds.Item(i).artistUrl);
					List<ToolStripMenuItem> itemlist = new List<ToolStripMenuItem>();
					if (!string.IsNullOrEmpty(Program.def.backgrounds.Item(i).artistUrl)) {
						itemlist.Add(new ToolStripMenuItem());
						itemlist[itemlist.Count-1].Image = Properties.Resources.Obnolin;
						itemlist[itemlist.Count-1].Text = "Visit " + (string.IsNullOrEmpty(Program.def.backgrounds.Item(i).author) ? "the artist" : Program.def.backgrounds.Item(i).author)+"'s web page";
						itemlist[itemlist.Count-1].ToolTipText = "Click to visit "+Program.def.backgrounds.Item(i).artistUrl;
						itemlist[itemlist.Count-1].Click += new EventHandler(titleToolStripMenuItem_Click);
						itemlist[itemlist.Count-1].Tag = Program.def.backgrounds.Item(i);
					}
					itemlist.Add(new ToolStripMenuItem());
					itemlist[itemlist.Count-1].Image = Properties.Resources.arrow_refresh;
					itemlist[itemlist.Count-1].Text = "Refresh";
					itemlist[itemlist.Count-1].Enabled = DTSettings.internetAvailable;
					itemlist[itemlist.Count-1].ToolTipText = "Click to download this image again";
					itemlist[itemlist.Count-1].Click += new EventHandler(refreshToolStripMenuItem_Click);
					itemlist[itemlist.Count-1].Tag = Program.def.backgrounds.Item(i);
					itemlist.Add(new ToolStripMenuItem());
					itemlist[itemlist.Count-1].Checked = Program.def.backgrounds.Item(i).myrating == 0;
					itemlist[itemlist.Count-1].CheckOnClick = true;
					itemlist[itemlist.Count-1].Text = "Unrated";
					itemlist[itemlist.Count-1].ToolTipText = "Clear your rating on this image";
					itemlist[itemlist.Count-1].Click += new EventHandler(noneToolStripMenuItem_Click);
					itemlist[itemlist.Count-1].Tag = Program.def.backgrounds.Item(i);
					itemlist.Add(new ToolStripMenuItem());
					itemlist[itemlist.Count-1].Text = "Reject this Image";
					itemlist[itemlist.Count-1].ToolTipText = "Reject this image and never see it again";
					itemlist[itemlist.Count-1].Click += new EventHandler(rejectToolStripMenuItem_Click);
					itemlist[itemlist.Count-1].Tag = Program.def.backgrounds.Item(i);
					itemlist.Add(new ToolStripMenuItem());
					itemlist[itemlist.Count-1].Checked = Program.def.backgrounds.Item(i).myrating == 1;
					itemlist[itemlist.Count-1].Font = new Font("Wingdings", 15.75f);
					itemlist[itemlist.Count-1].Text = "µ";
					itemlist[itemlist.Count-1].ToolTipText = "Rate this image with one star";
					itemlist[itemlist.Count-1].Click += new EventHandler(oneRatingToolStripMenuItem_Click);
					itemlist[itemlist.Count-1].Tag = Program.def.backgrounds.Item(i);
					itemlist.Add(new ToolStripMenuItem());
					itemlist[itemlist.Count-1].Checked = Program.def.backgrounds.Item(i).myrating == 2;
					itemlist[itemlist.Count-1].CheckOnClick = true;
					itemlist[itemlist.Count-1].Font = new Font("Wingdings", 15.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)2);
					itemlist[itemlist.Count-1].Text = "µµ";
					itemlist[itemlist.Count-1].ToolTipText = "Rate this image with two stars";
					itemlist[itemlist.Count-1].Click += new EventHandler(twoRatingToolStripMenuItem_Click);
					itemlist[itemlist.Count-1].Tag = Program.def.backgrounds.Item(i);
					itemlist.Add(new ToolStripMenuItem());
					itemlist[itemlist.Count-1].CheckOnClick = true;
					itemlist[itemlist.Count-1].Checked = Program.def.backgrounds.Item(i).myrating == 3;
					itemlist[itemlist.Count-1].Font = new Font("Wingdings", 15.75f);
					itemlist[itemlist.Count-1].Text = "µµµ";
					itemlist[itemlist.Count-1].ToolTipText = "Rate this image with three stars";
					itemlist[itemlist.Count-1].Click += new EventHandler(threeRatingToolStripMenuItem_Click);
					itemlist[itemlist.Count-1].Tag = Program.def.backgrounds.Item(i);
					itemlist.Add(new ToolStripMenuItem());
					itemlist[itemlist.Count-1].CheckOnClick = true;
					itemlist[itemlist.Count-1].Checked = Program.def.backgrounds.Item(i).myrating == 4;
					itemlist[itemlist.Count-1].Font = new Font("Wingdings", 15.75f);
					itemlist[itemlist.Count-1].Text = "µµµµ";
					itemlist[itemlist.Count-1].ToolTipText = "Rate this image with four stars";
					itemlist[itemlist.Count-1].Click += new EventHandler(fourRatingToolStripMenuItem_Click);
					itemlist[itemlist.Count-1].Tag = Program.def.backgrounds.Item(i);
					itemlist.Add(new ToolStripMenuItem());
					itemlist[itemlist.Count-1].CheckOnClick = true;
					itemlist[itemlist.Count-1].Checked = Program.def.backgrounds.Item(i).myrating == 5;		
					itemlist[itemlist.Count-1].Font = new Font("Wingdings", 15.75f);
					itemlist[itemlist.Count-1].Text = "µµµµµ";
					itemlist[itemlist.Count-1].ToolTipText = "Rate this image with five stars";
					itemlist[itemlist.Count-1].Click += new EventHandler(fiveRatingToolStripMenuItem_Click);
					itemlist[itemlist.Count-1].Tag = Program.def.backgrounds.Item(i);
					
					// Clicking the parent entry opens the same redirect page as the artist link.
					imageMenuItems[i] = new ToolStripMenuItem(Program.def.backgrounds.Item(i).menuDescription,
				                                          Properties.Resources.Obnolin,
				                                          itemlist.ToArray());
					imageMenuItems[i].Click += new EventHandler(titleToolStripMenuItem_Click);
					imageMenuItems[i].Tag = Program.def.backgrounds.Item(i);
					iconContextMenu.Items.Insert(i, imageMenuItems[i]);
				}
			}

		} else if (((MouseEventArgs)e).Button == MouseButtons.Left) {
			openPreferences(sender, e);
		}
	}

	
	/// <summary>
	/// Builds the page address from the image's bg_id and opens it with the default handler. If
	/// that fails, an error balloon is shown instead, with the image's sourceURL in its title.
	/// </summary>
	void titleToolStripMenuItem_Click(object sender, EventArgs e)
	{
		try
		{
			string myUrl = String.Format(CultureInfo.CurrentCulture, "http://www.obnolin.example/redirect/{0}", ((Background)((ToolStripMenuItem)sender).Tag).bg_id);
			Process.Start(new Uri(myUrl).ToString());
		}
		catch (Exception ex)
		{
			showBalloonTipError(ex.Message, "Could not open url " + ((Background)((ToolStripMenuItem)sender).Tag).sourceURL);
		}
	}
	
	/// <summary>
	/// The rating handlers pass 0 to 5 to setMyRating, in step with the checked states built in the
	/// tray menu.
	/// </summary>
	void noneToolStripMenuItem_Click(object sender, EventArgs e)
	{
		((Background)((ToolStripMenuItem)sender).Tag).setMyRating(0);
	}
	
	void oneRatingToolStripMenuItem_Click(object sender, EventArgs e)
	{
		((Background)((ToolStripMenuItem)sender).Tag).setMyRating(1);
	}
	
	void twoRatingToolStripMenuItem_Click(object sender, EventArgs e)
	{
		((Background)((ToolStripMenuItem)sender).Tag).setMyRating(2);
	}
	
	void threeRatingToolStripMenuItem_Click(object sender, EventArgs e)
	{
		((Background)((ToolStripMenuItem)sender).Tag).setMyRating(3);
	}
	
	void fourRatingToolStripMenuItem_Click(object sender, EventArgs e)
	{
		((Background)((ToolStripMenuItem)sender).Tag).setMyRating(4);
	}

	void fiveRatingToolStripMenuItem_Click(object sender, EventArgs e)
	{
		((Background)((ToolStripMenuItem)sender).Tag).setMyRating(5);
	}
	
	void rejectToolStripMenuItem_Click(object sender, EventArgs e)
	{
		// The confirmation is asked once the tray menu, whose entries are removed as it closes,
		// has gone; a dialog opened during that is closed with it under Mono.
		BeginInvoke(new MethodInvoker(delegate { ((Background)((ToolStripMenuItem)sender).Tag).setMyRating(20); }));	// rejected
	}
	
	/// <summary>
	/// NotifyIcon.Text accepts at most 63 characters, so each title gets 64 / n - n characters for
	/// n screens. With 2 screens that is 30 characters each plus one slash, 61 in all; with 3
	/// screens it is 18 each. The finally block writes whatever text was built even if the loop
	/// throws.
	/// </summary>
	void notifyIcon_MouseMove(object sender, MouseEventArgs e)
	{
		string tipmessage = "";
		try {
			int maxstrlen = 64 / Screen.AllScreens.Length - Screen.AllScreens.Length;
			
			if (Program.def.backgrounds != null) {
				foreach (Background b in Program.def.backgrounds) {
					if (!string.IsNullOrEmpty(tipmessage)) {
						tipmessage += "/";
					}
					if (b.menuDescription.Length > maxstrlen) {
						tipmessage += b.title.Substring(0, Math.Min(b.title.Length, maxstrlen));
					} else {
						tipmessage += b.menuDescription;
					}
				}
			}
		} finally {
			notifyIcon.Text = tipmessage;
		}
	}
	
	/// <summary>
	/// CheckOnClick flips Checked before Click is raised, so this reads the new state.
	/// </summary>
	void pauseToolStripMenuItem_Click(object sender, EventArgs e)
	{
		Program.def.pausedFlag = pauseToolStripMenuItem.Checked;
	}
	
	/// <summary>
	/// Checks arriving while the list is disabled come from refilling it and are ignored.
	/// </summary>
	void categoriesListBox_ItemCheck(object sender, ItemCheckEventArgs e)
	{
		if (categoriesListBox.Enabled) {
			isDirty = true;
			needsRandomization = true;
		}
	}
	
	/// <summary>
	/// The button stays disabled until a tick finds no update running.
	/// </summary>
	void updateFeedsButton_Click(object sender, EventArgs e)
	{
		updateFeedsButton.Enabled = false;
		Program.def.nextFeedUpdate = DateTime.Now;
	}
	
	void checkNowButton_Click(object sender, EventArgs e)
	{
		FeedsController.onlineUpdate(true);
	}

	void checkForUpdatesCheckbox_CheckedChanged(object sender, EventArgs e)
	{
		isDirty = true;
	}
	
	void pictureBox1_Click(object sender, EventArgs e)
	{
		
	}
	
	void notifyIcon_MouseDoubleClick(object sender, MouseEventArgs e)
	{
		
	}
	
	/// <summary>
	/// Reloads the feed list whenever the button becomes enabled or disabled, such as when an
	/// update starts or finishes.
	/// </summary>
	void updateFeedsButton_EnabledChanged(object sender, EventArgs e)
	{
		MainForm_VisibleChanged(sender, e);
	}

	// Send Feedback
	
	void sendFeedbackToolStripMenuItem_Click(object sender, EventArgs e)
	{
		// Shows the feedback form modally until it closes.
		FeedbackForm form = FeedbackForm.GetInstance();
		form.ShowDialog();
	}
	
	/// <summary>
	/// The form has no border, so dragging the header picture moves it. offset is the grab point
	/// inside the picture, which sits at the client origin.
	/// </summary>
	bool dragging = false;
	Point offset;
	
	void pictureBox1_MouseDown(object sender, MouseEventArgs e)
	{
		dragging = true;
		offset.X = e.X;
		offset.Y = e.Y;
	}
	
	/// <summary>
	/// The new Location is the screen position of the cursor minus the grab point. Grabbing at (40,
	/// 10) and moving to screen point (540, 310) puts the form at (500, 300).
	/// </summary>
	void pictureBox1_MouseMove(object sender, MouseEventArgs e)
	{
		if (dragging) {
			Point screenCoords = PointToScreen(e.Location);
			Location = new Point(screenCoords.X-offset.X, screenCoords.Y-offset.Y);
		}
	}
	
	void pictureBox1_MouseUp(object sender, MouseEventArgs e)
	{
		dragging = false;
	}

	
	void forceClearCheckbox_CheckedChanged(object sender, EventArgs e)
	{
		isDirty = true;
	}

	
	/// <summary>
	/// Text may be set from another thread, so the handler re-posts itself to the list's thread.
	/// Text starting "Updating feed:" locks the list behind the wait panel, and text containing
	/// "complete" unlocks it.
	/// </summary>
	void statusLabel_TextChanged(object sender, EventArgs e)
	{
		if (categoriesListBox.InvokeRequired) {
			categoriesListBox.BeginInvoke(new EventHandler(statusLabel_TextChanged));
		} else {
			if (statusLabel.Text.StartsWith("Updating feed:")) {
				updateFeedsList(false);
			}
			if (statusLabel.Text.Contains("complete")) {
				updateFeedsList(true);
			}
		}
	}
	
	
	void randomizeButton_Click(object sender, EventArgs e)
	{
		Model.randomize();
	}

	
	/// <summary>
	/// The wait panel covers the Feeds tab whenever the list is disabled.
	/// </summary>
	void categoriesListBox_EnabledChanged(object sender, EventArgs e)
	{
		waitPanel.Visible = !categoriesListBox.Enabled;
		Refresh();
	}

	
	/// <summary>
	/// Downloads the image again and reapplies it to the desktop.
	/// </summary>
	void refreshToolStripMenuItem_Click(object sender, EventArgs e)
	{
		((Background)((ToolStripMenuItem)sender).Tag).refresh();
		BackgroundsController.setActiveBackground();
	}

	
	/// <summary>
	/// These are static so the static balloon and icon helpers can reach the instance the
	/// constructor stored.
	/// </summary>
	public static NotifyIcon taskbarIcon = null;
	public static ContextMenuStrip taskbarMenu = null;
	
	private static Type thisType = null;
	private static MainForm owner = null;
	private static bool activeIconDisplayed = false;
	
	private System.ComponentModel.IContainer components = null;
	private NotifyIcon notifyIcon;
	private StatusStrip statusStrip;
	private ToolStripStatusLabel statusLabel;
	private Label versionLabel;
	private TextBox userNameTextBox;
	private TextBox serialTextBox;
	private Label label5;
	private Label label6;
	private Label trialDaysLabel;
	private ContextMenuStrip iconContextMenu;
	private ToolStripMenuItem nextBackgroundToolStripMenuItem;
	private ToolStripMenuItem previousBackgroundToolStripMenuItem;
	private ToolStripMenuItem pauseToolStripMenuItem;
	private ToolStripMenuItem preferencesToolStripMenuItem;
	private ToolStripMenuItem quitToolStripMenuItem;
	private Glass.GlassButton okayButton;
	private Glass.GlassButton cancelButton;
	private Glass.GlassButton exitButton;
	public System.Windows.Forms.Timer backgroundTimer;
	private Label offlineLabel;
	private PictureBox pictureBox1;
	private Glass.GlassButton updateFeedsButton;
	private ToolStripMenuItem sendFeedbackToolStripMenuItem;
	private Glass.GlassButton randomizeButton;
	private TabPage updatesTab;
	private Label label10;
	private Label label9;
	private Label label7;
	private Glass.GlassButton checkNowButton;
	private CheckBox checkForUpdatesCheckbox;
	private TabPage feedsTab;
	private Label label2;
	private CheckedListBox categoriesListBox;
	private Label label3;
	private TabPage settingsTab;
	private CheckBox autoChangeCheckbox;
	private CheckBox startAtLoginCheckbox;
	private Label label4;
	private CheckBox forceClearCheckbox;
	private Label label1;
	private ComboBox screensCombo;
	private Label label8;
	private NumericUpDown timeValueSelector;
	private ComboBox timerTypeCombo;
	private TabControl prefTabControl;
	private Panel waitPanel;
	private Label waitLabel;
	private ToolStripMenuItem refreshToolStripMenuItem;
	
	/// <summary>
	/// The timer, the tray icon and its menu were created inside components, so they are disposed
	/// with the form.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null) {
			components.Dispose();
		}
		base.Dispose(disposing);
	}
	
	/// <summary>
	/// Builds a borderless form that starts transparent and stays out of the taskbar, and enables
	/// the one-second timer. It wires the Quit item and the exit button to exitProgram, and the
	/// unit combo's SelectedIndexChanged to validateTimeControls. The time selector is limited to 1
	/// through 1000000.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
		this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
		this.iconContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
		this.nextBackgroundToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.previousBackgroundToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.pauseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.preferencesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.sendFeedbackToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.quitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.refreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.statusStrip = new System.Windows.Forms.StatusStrip();
		this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
		this.versionLabel = new System.Windows.Forms.Label();
		this.userNameTextBox = new System.Windows.Forms.TextBox();
		this.serialTextBox = new System.Windows.Forms.TextBox();
		this.label5 = new System.Windows.Forms.Label();
		this.label6 = new System.Windows.Forms.Label();
		this.trialDaysLabel = new System.Windows.Forms.Label();
		this.okayButton = new Glass.GlassButton();
		this.cancelButton = new Glass.GlassButton();
		this.exitButton = new Glass.GlassButton();
		this.backgroundTimer = new System.Windows.Forms.Timer(this.components);
		this.offlineLabel = new System.Windows.Forms.Label();
		this.pictureBox1 = new System.Windows.Forms.PictureBox();
		this.updateFeedsButton = new Glass.GlassButton();
		this.randomizeButton = new Glass.GlassButton();
		this.updatesTab = new System.Windows.Forms.TabPage();
		this.label10 = new System.Windows.Forms.Label();
		this.label9 = new System.Windows.Forms.Label();
		this.label7 = new System.Windows.Forms.Label();
		this.checkNowButton = new Glass.GlassButton();
		this.checkForUpdatesCheckbox = new System.Windows.Forms.CheckBox();
		this.feedsTab = new System.Windows.Forms.TabPage();
		this.waitPanel = new System.Windows.Forms.Panel();
		this.waitLabel = new System.Windows.Forms.Label();
		this.label2 = new System.Windows.Forms.Label();
		this.categoriesListBox = new System.Windows.Forms.CheckedListBox();
		this.label3 = new System.Windows.Forms.Label();
		this.settingsTab = new System.Windows.Forms.TabPage();
		this.autoChangeCheckbox = new System.Windows.Forms.CheckBox();
		this.startAtLoginCheckbox = new System.Windows.Forms.CheckBox();
		this.label4 = new System.Windows.Forms.Label();
		this.forceClearCheckbox = new System.Windows.Forms.CheckBox();
		this.label1 = new System.Windows.Forms.Label();
		this.screensCombo = new System.Windows.Forms.ComboBox();
		this.label8 = new System.Windows.Forms.Label();
		this.timeValueSelector = new System.Windows.Forms.NumericUpDown();
		this.timerTypeCombo = new System.Windows.Forms.ComboBox();
		this.prefTabControl = new System.Windows.Forms.TabControl();
		this.iconContextMenu.SuspendLayout();
		this.statusStrip.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
		this.updatesTab.SuspendLayout();
		this.feedsTab.SuspendLayout();
		this.waitPanel.SuspendLayout();
		this.settingsTab.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.timeValueSelector)).BeginInit();
		this.prefTabControl.SuspendLayout();
		this.SuspendLayout();
		// 
		// notifyIcon
		// 
		this.notifyIcon.ContextMenuStrip = this.iconContextMenu;
		this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
		this.notifyIcon.Text = "Obnolin";
		this.notifyIcon.Visible = true;
		this.notifyIcon.MouseMove += new System.Windows.Forms.MouseEventHandler(this.notifyIcon_MouseMove);
		this.notifyIcon.MouseClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon_Click);
		this.notifyIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon_MouseDoubleClick);
		// 
		// iconContextMenu
		// 
		this.iconContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.nextBackgroundToolStripMenuItem,
			this.previousBackgroundToolStripMenuItem,
			this.pauseToolStripMenuItem,
			this.preferencesToolStripMenuItem,
			this.sendFeedbackToolStripMenuItem,
			this.quitToolStripMenuItem});
		this.iconContextMenu.Name = "iconContextMenu";
		this.iconContextMenu.Size = new System.Drawing.Size(186, 136);
		this.iconContextMenu.VisibleChanged += new System.EventHandler(this.iconContextMenu_VisibleChanged);
		// 
		// nextBackgroundToolStripMenuItem
		// 
		this.nextBackgroundToolStripMenuItem.Image = global::Obnolin.Properties.Resources.right_arrow;
		this.nextBackgroundToolStripMenuItem.Name = "nextBackgroundToolStripMenuItem";
		this.nextBackgroundToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
		this.nextBackgroundToolStripMenuItem.Text = "Next Background";
		this.nextBackgroundToolStripMenuItem.ToolTipText = "Click to display the next random background";
		this.nextBackgroundToolStripMenuItem.Click += new System.EventHandler(this.nextBackgroundToolStripMenuItem_Click);
		// 
		// previousBackgroundToolStripMenuItem
		// 
		this.previousBackgroundToolStripMenuItem.Image = global::Obnolin.Properties.Resources.left_arrow;
		this.previousBackgroundToolStripMenuItem.Name = "previousBackgroundToolStripMenuItem";
		this.previousBackgroundToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
		this.previousBackgroundToolStripMenuItem.Text = "Previous Background";
		this.previousBackgroundToolStripMenuItem.ToolTipText = "Click to display the previous random background";
		this.previousBackgroundToolStripMenuItem.Click += new System.EventHandler(this.previousBackgroundToolStripMenuItem_Click);
		// 
		// pauseToolStripMenuItem
		// 
		this.pauseToolStripMenuItem.CheckOnClick = true;
		this.pauseToolStripMenuItem.Image = global::Obnolin.Properties.Resources.agt_pause_queue;
		this.pauseToolStripMenuItem.Name = "pauseToolStripMenuItem";
		this.pauseToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
		this.pauseToolStripMenuItem.Text = "Pause";
		this.pauseToolStripMenuItem.ToolTipText = "Click to enable or disable automatic background changes";
		this.pauseToolStripMenuItem.Click += new System.EventHandler(this.pauseToolStripMenuItem_Click);
		// 
		// preferencesToolStripMenuItem
		// 
		this.preferencesToolStripMenuItem.Image = global::Obnolin.Properties.Resources.preferences_plugin;
		this.preferencesToolStripMenuItem.Name = "preferencesToolStripMenuItem";
		this.preferencesToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
		this.preferencesToolStripMenuItem.Text = "Preferences";
		this.preferencesToolStripMenuItem.ToolTipText = "Click to open the preferences pane";
		this.preferencesToolStripMenuItem.Click += new System.EventHandler(this.preferencesToolStripMenuItem_Click);
		// 
		// sendFeedbackToolStripMenuItem
		// 
		this.sendFeedbackToolStripMenuItem.Image = global::Obnolin.Properties.Resources.email_go;
		this.sendFeedbackToolStripMenuItem.Name = "sendFeedbackToolStripMenuItem";
		this.sendFeedbackToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
		this.sendFeedbackToolStripMenuItem.Text = "Send Feedback";
		this.sendFeedbackToolStripMenuItem.ToolTipText = "Click to report a bug or send suggestions and compliments";
		this.sendFeedbackToolStripMenuItem.Click += new System.EventHandler(this.sendFeedbackToolStripMenuItem_Click);
		// 
		// quitToolStripMenuItem
		// 
		this.quitToolStripMenuItem.Image = global::Obnolin.Properties.Resources.application_exit;
		this.quitToolStripMenuItem.Name = "quitToolStripMenuItem";
		this.quitToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
		this.quitToolStripMenuItem.Text = "Quit";
		this.quitToolStripMenuItem.ToolTipText = "Click to exit Obnolin";
		this.quitToolStripMenuItem.Click += new System.EventHandler(this.exitProgram);
		// 
		// refreshToolStripMenuItem
		// 
		this.refreshToolStripMenuItem.Image = global::Obnolin.Properties.Resources.arrow_refresh;
		this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
		this.refreshToolStripMenuItem.Size = new System.Drawing.Size(123, 22);
		this.refreshToolStripMenuItem.Text = "Refresh";
		this.refreshToolStripMenuItem.Click += new System.EventHandler(this.refreshToolStripMenuItem_Click);
		// 
		// statusStrip
		// 
		this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.statusLabel});
		this.statusStrip.Location = new System.Drawing.Point(0, 435);
		this.statusStrip.Name = "statusStrip";
		this.statusStrip.Size = new System.Drawing.Size(502, 22);
		this.statusStrip.SizingGrip = false;
		this.statusStrip.TabIndex = 22;
		this.statusStrip.Text = "statusStrip";
		// 
		// statusLabel
		// 
		this.statusLabel.Name = "statusLabel";
		this.statusLabel.Size = new System.Drawing.Size(112, 17);
		this.statusLabel.Text = "Obnolin Settings";
		this.statusLabel.TextChanged += new System.EventHandler(this.statusLabel_TextChanged);
		// 
		// versionLabel
		// 
		this.versionLabel.AutoSize = true;
		this.versionLabel.BackColor = System.Drawing.Color.Transparent;
		this.versionLabel.Location = new System.Drawing.Point(89, 406);
		this.versionLabel.Name = "versionLabel";
		this.versionLabel.Size = new System.Drawing.Size(70, 13);
		this.versionLabel.TabIndex = 2;
		this.versionLabel.Text = "v00.00.00.00";
		// 
		// userNameTextBox
		// 
		this.userNameTextBox.Enabled = false;
		this.userNameTextBox.Location = new System.Drawing.Point(151, 480);
		this.userNameTextBox.Name = "userNameTextBox";
		this.userNameTextBox.Size = new System.Drawing.Size(274, 20);
		this.userNameTextBox.TabIndex = 12;
		this.userNameTextBox.Visible = false;
		this.userNameTextBox.TextChanged += new System.EventHandler(this.userNameTextBox_TextChanged);
		// 
		// serialTextBox
		// 
		this.serialTextBox.Enabled = false;
		this.serialTextBox.Location = new System.Drawing.Point(151, 510);
		this.serialTextBox.Name = "serialTextBox";
		this.serialTextBox.Size = new System.Drawing.Size(274, 20);
		this.serialTextBox.TabIndex = 14;
		this.serialTextBox.Visible = false;
		this.serialTextBox.TextChanged += new System.EventHandler(this.serialTextBox_TextChanged);
		// 
		// label5
		// 
		this.label5.AutoSize = true;
		this.label5.Location = new System.Drawing.Point(75, 482);
		this.label5.Name = "label5";
		this.label5.Size = new System.Drawing.Size(73, 13);
		this.label5.TabIndex = 11;
		this.label5.Text = "Registered to:";
		this.label5.Visible = false;
		// 
		// label6
		// 
		this.label6.AutoSize = true;
		this.label6.Location = new System.Drawing.Point(112, 513);
		this.label6.Name = "label6";
		this.label6.Size = new System.Drawing.Size(36, 13);
		this.label6.TabIndex = 13;
		this.label6.Text = "Serial:";
		this.label6.Visible = false;
		// 
		// trialDaysLabel
		// 
		this.trialDaysLabel.AutoSize = true;
		this.trialDaysLabel.Location = new System.Drawing.Point(148, 533);
		this.trialDaysLabel.Name = "trialDaysLabel";
		this.trialDaysLabel.Size = new System.Drawing.Size(155, 13);
		this.trialDaysLabel.TabIndex = 0;
		this.trialDaysLabel.Text = "Desktop trial mode: 10 days left";
		this.trialDaysLabel.Visible = false;
		// 
		// okayButton
		// 
		this.okayButton.BackColor = System.Drawing.Color.SkyBlue;
		this.okayButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.okayButton.ForeColor = System.Drawing.Color.Black;
		this.okayButton.GlowColor = System.Drawing.Color.White;
		this.okayButton.Location = new System.Drawing.Point(335, 401);
		this.okayButton.Name = "okayButton";
		this.okayButton.Size = new System.Drawing.Size(75, 23);
		this.okayButton.TabIndex = 20;
		this.okayButton.Text = "Save";
		this.okayButton.Click += new System.EventHandler(this.okayButton_Click);
		// 
		// cancelButton
		// 
		this.cancelButton.BackColor = System.Drawing.Color.SkyBlue;
		this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.cancelButton.ForeColor = System.Drawing.Color.Black;
		this.cancelButton.GlowColor = System.Drawing.Color.White;
		this.cancelButton.Location = new System.Drawing.Point(416, 401);
		this.cancelButton.Name = "cancelButton";
		this.cancelButton.Size = new System.Drawing.Size(75, 23);
		this.cancelButton.TabIndex = 21;
		this.cancelButton.Text = "Cancel";
		this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
		// 
		// exitButton
		// 
		this.exitButton.BackColor = System.Drawing.Color.SkyBlue;
		this.exitButton.ForeColor = System.Drawing.Color.Black;
		this.exitButton.GlowColor = System.Drawing.Color.White;
		this.exitButton.Location = new System.Drawing.Point(12, 401);
		this.exitButton.Name = "exitButton";
		this.exitButton.Size = new System.Drawing.Size(75, 23);
		this.exitButton.TabIndex = 18;
		this.exitButton.Text = "Quit Program";
		this.exitButton.Click += new System.EventHandler(this.exitProgram);
		// 
		// backgroundTimer
		// 
		this.backgroundTimer.Enabled = true;
		this.backgroundTimer.Interval = 1000;
		// 
		// offlineLabel
		// 
		this.offlineLabel.AutoSize = true;
		this.offlineLabel.BackColor = System.Drawing.Color.Transparent;
		this.offlineLabel.Location = new System.Drawing.Point(210, 406);
		this.offlineLabel.Name = "offlineLabel";
		this.offlineLabel.Size = new System.Drawing.Size(41, 13);
		this.offlineLabel.TabIndex = 23;
		this.offlineLabel.Text = "(offline)";
		this.offlineLabel.Visible = false;
		// 
		// pictureBox1
		// 
		this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
		this.pictureBox1.Location = new System.Drawing.Point(0, 0);
		this.pictureBox1.Name = "pictureBox1";
		this.pictureBox1.Size = new System.Drawing.Size(502, 59);
		this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
		this.pictureBox1.TabIndex = 24;
		this.pictureBox1.TabStop = false;
		this.pictureBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseMove);
		this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
		this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseDown);
		this.pictureBox1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseUp);
		// 
		// updateFeedsButton
		// 
		this.updateFeedsButton.BackColor = System.Drawing.Color.SkyBlue;
		this.updateFeedsButton.Enabled = false;
		this.updateFeedsButton.ForeColor = System.Drawing.Color.Black;
		this.updateFeedsButton.GlowColor = System.Drawing.Color.White;
		this.updateFeedsButton.Location = new System.Drawing.Point(120, 268);
		this.updateFeedsButton.Name = "updateFeedsButton";
		this.updateFeedsButton.Size = new System.Drawing.Size(75, 23);
		this.updateFeedsButton.TabIndex = 25;
		this.updateFeedsButton.Text = "Update Feeds";
		this.updateFeedsButton.Click += new System.EventHandler(this.updateFeedsButton_Click);
		this.updateFeedsButton.EnabledChanged += new System.EventHandler(this.updateFeedsButton_EnabledChanged);
		// 
		// randomizeButton
		// 
		this.randomizeButton.BackColor = System.Drawing.Color.SkyBlue;
		this.randomizeButton.ForeColor = System.Drawing.Color.Black;
		this.randomizeButton.GlowColor = System.Drawing.Color.White;
		this.randomizeButton.Location = new System.Drawing.Point(319, 268);
		this.randomizeButton.Name = "randomizeButton";
		this.randomizeButton.Size = new System.Drawing.Size(75, 23);
		this.randomizeButton.TabIndex = 29;
		this.randomizeButton.Text = "Randomize";
		this.randomizeButton.Click += new System.EventHandler(this.randomizeButton_Click);
		// 
		// updatesTab
		// 
		this.updatesTab.BackColor = System.Drawing.SystemColors.Control;
		this.updatesTab.Controls.Add(this.label10);
		this.updatesTab.Controls.Add(this.label9);
		this.updatesTab.Controls.Add(this.label7);
		this.updatesTab.Controls.Add(this.checkNowButton);
		this.updatesTab.Controls.Add(this.checkForUpdatesCheckbox);
		this.updatesTab.Location = new System.Drawing.Point(4, 22);
		this.updatesTab.Name = "updatesTab";
		this.updatesTab.Padding = new System.Windows.Forms.Padding(3);
		this.updatesTab.Size = new System.Drawing.Size(470, 304);
		this.updatesTab.TabIndex = 2;
		this.updatesTab.Text = "Updates";
		this.updatesTab.UseVisualStyleBackColor = true;
		// 
		// label10
		// 
		this.label10.AutoSize = true;
		this.label10.Location = new System.Drawing.Point(27, 55);
		this.label10.Name = "label10";
		this.label10.Size = new System.Drawing.Size(364, 13);
		this.label10.TabIndex = 32;
		this.label10.Text = "also check for updates manually using the Check for Updates button below.";
		// 
		// label9
		// 
		this.label9.AutoSize = true;
		this.label9.Location = new System.Drawing.Point(27, 42);
		this.label9.Name = "label9";
		this.label9.Size = new System.Drawing.Size(345, 13);
		this.label9.TabIndex = 31;
		this.label9.Text = "You will be notified automatically of any Obnolin updates. You may";
		// 
		// label7
		// 
		this.label7.AutoSize = true;
		this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.label7.Location = new System.Drawing.Point(27, 18);
		this.label7.Name = "label7";
		this.label7.Size = new System.Drawing.Size(108, 13);
		this.label7.TabIndex = 30;
		this.label7.Text = "Software Updates";
		// 
		// checkNowButton
		// 
		this.checkNowButton.AutoSize = true;
		this.checkNowButton.BackColor = System.Drawing.Color.SkyBlue;
		this.checkNowButton.ForeColor = System.Drawing.Color.Black;
		this.checkNowButton.GlowColor = System.Drawing.Color.White;
		this.checkNowButton.Location = new System.Drawing.Point(285, 83);
		this.checkNowButton.Name = "checkNowButton";
		this.checkNowButton.Size = new System.Drawing.Size(106, 23);
		this.checkNowButton.TabIndex = 29;
		this.checkNowButton.Text = "Check for Updates";
		this.checkNowButton.Click += new System.EventHandler(this.checkNowButton_Click);
		// 
		// checkForUpdatesCheckbox
		// 
		this.checkForUpdatesCheckbox.AutoSize = true;
		this.checkForUpdatesCheckbox.BackColor = System.Drawing.Color.Transparent;
		this.checkForUpdatesCheckbox.Location = new System.Drawing.Point(30, 87);
		this.checkForUpdatesCheckbox.Name = "checkForUpdatesCheckbox";
		this.checkForUpdatesCheckbox.Size = new System.Drawing.Size(177, 17);
		this.checkForUpdatesCheckbox.TabIndex = 28;
		this.checkForUpdatesCheckbox.Text = "Automatically check for updates";
		this.checkForUpdatesCheckbox.UseVisualStyleBackColor = false;
		this.checkForUpdatesCheckbox.CheckedChanged += new System.EventHandler(this.checkForUpdatesCheckbox_CheckedChanged);
		// 
		// feedsTab
		// 
		this.feedsTab.BackColor = System.Drawing.SystemColors.Control;
		this.feedsTab.Controls.Add(this.waitPanel);
		this.feedsTab.Controls.Add(this.label2);
		this.feedsTab.Controls.Add(this.categoriesListBox);
		this.feedsTab.Controls.Add(this.label3);
		this.feedsTab.Controls.Add(this.randomizeButton);
		this.feedsTab.Controls.Add(this.updateFeedsButton);
		this.feedsTab.Location = new System.Drawing.Point(4, 22);
		this.feedsTab.Name = "feedsTab";
		this.feedsTab.Padding = new System.Windows.Forms.Padding(3);
		this.feedsTab.Size = new System.Drawing.Size(470, 304);
		this.feedsTab.TabIndex = 1;
		this.feedsTab.Text = "Feeds";
		this.feedsTab.UseVisualStyleBackColor = true;
		// 
		// waitPanel
		// 
		this.waitPanel.Controls.Add(this.waitLabel);
		this.waitPanel.Cursor = System.Windows.Forms.Cursors.AppStarting;
		this.waitPanel.Location = new System.Drawing.Point(0, 0);
		this.waitPanel.Name = "waitPanel";
		this.waitPanel.Size = new System.Drawing.Size(474, 304);
		this.waitPanel.TabIndex = 30;
		this.waitPanel.Visible = false;
		// 
		// waitLabel
		// 
		this.waitLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.waitLabel.Location = new System.Drawing.Point(6, 3);
		this.waitLabel.Name = "waitLabel";
		this.waitLabel.Size = new System.Drawing.Size(458, 295);
		this.waitLabel.TabIndex = 0;
		this.waitLabel.Text = "Updating feeds... Please wait...";
		this.waitLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
		// 
		// label2
		// 
		this.label2.AutoSize = true;
		this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.label2.Location = new System.Drawing.Point(51, 15);
		this.label2.Name = "label2";
		this.label2.Size = new System.Drawing.Size(231, 13);
		this.label2.TabIndex = 8;
		this.label2.Text = "Manage Obnolin Feed Categories:";
		// 
		// categoriesListBox
		// 
		this.categoriesListBox.CheckOnClick = true;
		this.categoriesListBox.FormattingEnabled = true;
		this.categoriesListBox.Items.AddRange(new object[] {
			"Updating..."});
		this.categoriesListBox.Location = new System.Drawing.Point(120, 33);
		this.categoriesListBox.Name = "categoriesListBox";
		this.categoriesListBox.Size = new System.Drawing.Size(274, 229);
		this.categoriesListBox.TabIndex = 7;
		this.categoriesListBox.EnabledChanged += new System.EventHandler(this.categoriesListBox_EnabledChanged);
		this.categoriesListBox.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.categoriesListBox_ItemCheck);
		// 
		// label3
		// 
		this.label3.AutoSize = true;
		this.label3.BackColor = System.Drawing.Color.Transparent;
		this.label3.Location = new System.Drawing.Point(54, 33);
		this.label3.Name = "label3";
		this.label3.Size = new System.Drawing.Size(60, 13);
		this.label3.TabIndex = 6;
		this.label3.Text = "Categories:";
		// 
		// settingsTab
		// 
		this.settingsTab.BackColor = System.Drawing.SystemColors.Control;
		this.settingsTab.Controls.Add(this.autoChangeCheckbox);
		this.settingsTab.Controls.Add(this.startAtLoginCheckbox);
		this.settingsTab.Controls.Add(this.label4);
		this.settingsTab.Controls.Add(this.forceClearCheckbox);
		this.settingsTab.Controls.Add(this.label1);
		this.settingsTab.Controls.Add(this.screensCombo);
		this.settingsTab.Controls.Add(this.label8);
		this.settingsTab.Controls.Add(this.timeValueSelector);
		this.settingsTab.Controls.Add(this.timerTypeCombo);
		this.settingsTab.Location = new System.Drawing.Point(4, 22);
		this.settingsTab.Name = "settingsTab";
		this.settingsTab.Padding = new System.Windows.Forms.Padding(3);
		this.settingsTab.Size = new System.Drawing.Size(470, 304);
		this.settingsTab.TabIndex = 0;
		this.settingsTab.Text = "Settings";
		this.settingsTab.UseVisualStyleBackColor = true;
		// 
		// autoChangeCheckbox
		// 
		this.autoChangeCheckbox.AutoSize = true;
		this.autoChangeCheckbox.BackColor = System.Drawing.Color.Transparent;
		this.autoChangeCheckbox.Location = new System.Drawing.Point(125, 50);
		this.autoChangeCheckbox.Name = "autoChangeCheckbox";
		this.autoChangeCheckbox.Size = new System.Drawing.Size(179, 17);
		this.autoChangeCheckbox.TabIndex = 7;
		this.autoChangeCheckbox.Text = "Auto-change background every:";
		this.autoChangeCheckbox.UseVisualStyleBackColor = false;
		this.autoChangeCheckbox.Click += new System.EventHandler(this.autoChangeCheckbox_Click);
		this.autoChangeCheckbox.CheckedChanged += new System.EventHandler(this.autoChangeCheckbox_CheckedChanged);
		// 
		// startAtLoginCheckbox
		// 
		this.startAtLoginCheckbox.AutoSize = true;
		this.startAtLoginCheckbox.BackColor = System.Drawing.Color.Transparent;
		this.startAtLoginCheckbox.Location = new System.Drawing.Point(124, 15);
		this.startAtLoginCheckbox.Name = "startAtLoginCheckbox";
		this.startAtLoginCheckbox.Size = new System.Drawing.Size(89, 17);
		this.startAtLoginCheckbox.TabIndex = 3;
		this.startAtLoginCheckbox.Text = "Start at Login";
		this.startAtLoginCheckbox.UseVisualStyleBackColor = false;
		this.startAtLoginCheckbox.Click += new System.EventHandler(this.startAtLoginCheckbox_Click);
		this.startAtLoginCheckbox.CheckedChanged += new System.EventHandler(this.startAtLoginCheckbox_CheckedChanged);
		// 
		// label4
		// 
		this.label4.AutoSize = true;
		this.label4.BackColor = System.Drawing.Color.Transparent;
		this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.label4.Location = new System.Drawing.Point(27, 51);
		this.label4.Name = "label4";
		this.label4.Size = new System.Drawing.Size(96, 13);
		this.label4.TabIndex = 6;
		this.label4.Text = "Rotate Options:";
		// 
		// forceClearCheckbox
		// 
		this.forceClearCheckbox.AutoSize = true;
		this.forceClearCheckbox.Location = new System.Drawing.Point(340, 76);
		this.forceClearCheckbox.Name = "forceClearCheckbox";
		this.forceClearCheckbox.Size = new System.Drawing.Size(80, 17);
		this.forceClearCheckbox.TabIndex = 28;
		this.forceClearCheckbox.Text = "Force Clear";
		this.forceClearCheckbox.UseVisualStyleBackColor = true;
		this.forceClearCheckbox.Visible = false;
		this.forceClearCheckbox.CheckedChanged += new System.EventHandler(this.forceClearCheckbox_CheckedChanged);
		// 
		// label1
		// 
		this.label1.AutoSize = true;
		this.label1.BackColor = System.Drawing.Color.Transparent;
		this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.label1.Location = new System.Drawing.Point(23, 16);
		this.label1.Name = "label1";
		this.label1.Size = new System.Drawing.Size(100, 13);
		this.label1.TabIndex = 0;
		this.label1.Text = "Launch Options:";
		// 
		// screensCombo
		// 
		this.screensCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.screensCombo.Enabled = false;
		this.screensCombo.FormattingEnabled = true;
		this.screensCombo.Items.AddRange(new object[] {
			"Show the same wallpaper on all screens",
			"Use different wallpaper on all screens"});
		this.screensCombo.Location = new System.Drawing.Point(124, 111);
		this.screensCombo.MaxDropDownItems = 2;
		this.screensCombo.Name = "screensCombo";
		this.screensCombo.Size = new System.Drawing.Size(274, 21);
		this.screensCombo.TabIndex = 17;
		this.screensCombo.SelectedIndexChanged += new System.EventHandler(this.screensCombo_SelectedIndexChanged);
		// 
		// label8
		// 
		this.label8.AutoSize = true;
		this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.label8.Location = new System.Drawing.Point(16, 114);
		this.label8.Name = "label8";
		this.label8.Size = new System.Drawing.Size(107, 13);
		this.label8.TabIndex = 16;
		this.label8.Text = "Multiple Monitors:";
		// 
		// timeValueSelector
		// 
		this.timeValueSelector.Location = new System.Drawing.Point(125, 73);
		this.timeValueSelector.Maximum = new decimal(new int[] {
			1000000,
			0,
			0,
			0});
		this.timeValueSelector.Minimum = new decimal(new int[] {
			1,
			0,
			0,
			0});
		this.timeValueSelector.Name = "timeValueSelector";
		this.timeValueSelector.Size = new System.Drawing.Size(67, 20);
		this.timeValueSelector.TabIndex = 8;
		this.timeValueSelector.Value = new decimal(new int[] {
			1,
			0,
			0,
			0});
		this.timeValueSelector.ValueChanged += new System.EventHandler(this.timeValueSelector_ValueChanged);
		// 
		// timerTypeCombo
		// 
		this.timerTypeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.timerTypeCombo.FormattingEnabled = true;
		this.timerTypeCombo.Items.AddRange(new object[] {
			"seconds",
			"minutes",
			"hours",
			"days",
			"weeks"});
		this.timerTypeCombo.Location = new System.Drawing.Point(208, 73);
		this.timerTypeCombo.Name = "timerTypeCombo";
		this.timerTypeCombo.Size = new System.Drawing.Size(121, 21);
		this.timerTypeCombo.TabIndex = 9;
		this.timerTypeCombo.SelectionChangeCommitted += new System.EventHandler(this.timerTypeCombo_SelectionChangeCommitted);
		this.timerTypeCombo.SelectedIndexChanged += new System.EventHandler(this.validateTimeControls);
		// 
		// prefTabControl
		// 
		this.prefTabControl.Controls.Add(this.settingsTab);
		this.prefTabControl.Controls.Add(this.feedsTab);
		this.prefTabControl.Controls.Add(this.updatesTab);
		this.prefTabControl.Location = new System.Drawing.Point(12, 65);
		this.prefTabControl.Name = "prefTabControl";
		this.prefTabControl.SelectedIndex = 0;
		this.prefTabControl.Size = new System.Drawing.Size(478, 330);
		this.prefTabControl.TabIndex = 30;
		// 
		// MainForm
		// 
		this.AcceptButton = this.okayButton;
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.BackColor = System.Drawing.SystemColors.Control;
		this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
		this.CancelButton = this.cancelButton;
		this.ClientSize = new System.Drawing.Size(502, 457);
		this.ControlBox = false;
		this.Controls.Add(this.pictureBox1);
		this.Controls.Add(this.prefTabControl);
		this.Controls.Add(this.offlineLabel);
		this.Controls.Add(this.versionLabel);
		this.Controls.Add(this.serialTextBox);
		this.Controls.Add(this.exitButton);
		this.Controls.Add(this.trialDaysLabel);
		this.Controls.Add(this.label6);
		this.Controls.Add(this.userNameTextBox);
		this.Controls.Add(this.okayButton);
		this.Controls.Add(this.statusStrip);
		this.Controls.Add(this.label5);
		this.Controls.Add(this.cancelButton);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "MainForm";
		this.Opacity = 0;
		this.ShowInTaskbar = false;
		this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		this.Text = "Obnolin Settings";
		this.TransparencyKey = System.Drawing.Color.Fuchsia;
		this.Load += new System.EventHandler(this.MainForm_Load);
		this.Activated += new System.EventHandler(this.MainForm_Activated);
		this.VisibleChanged += new System.EventHandler(this.MainForm_VisibleChanged);
		this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
		this.iconContextMenu.ResumeLayout(false);
		this.statusStrip.ResumeLayout(false);
		this.statusStrip.PerformLayout();
		((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
		this.updatesTab.ResumeLayout(false);
		this.updatesTab.PerformLayout();
		this.feedsTab.ResumeLayout(false);
		this.feedsTab.PerformLayout();
		this.waitPanel.ResumeLayout(false);
		this.settingsTab.ResumeLayout(false);
		this.settingsTab.PerformLayout();
		((System.ComponentModel.ISupportInitialize)(this.timeValueSelector)).EndInit();
		this.prefTabControl.ResumeLayout(false);
		this.ResumeLayout(false);
		this.PerformLayout();
	}
	
}
}
