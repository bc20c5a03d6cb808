using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using Microsoft.Win32;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;
using System.Windows.Media;
using Un4seen.Bass;
using System.Threading;
using System.IO;

 namespace TranscriptionAid
{
	public class MainWindow : Window, System.Windows.Markup.IComponentConnector
	{
		private TranscriptionAid.Properties.Settings settings;
		private Timer removeTopMostTimer;
		private string filePath;
		private Timer saveTimer;
		private bool saveFailed;
		private Timer sliderTimer;
		private Timer autoSeekTimer;
		private Dictionary<int, string> _bassPlugins;
		private int bassStream;
		private long bassStreamLength;

		internal System.Windows.Controls.TextBox mainText;
		internal System.Windows.Controls.Grid ToolbarGrid;
		internal System.Windows.Controls.Grid PlaybackControlsGrid;
		internal System.Windows.Controls.Primitives.ToggleButton PlayPauseButton;
		internal System.Windows.Controls.Slider PlaybackSlider;
		internal System.Windows.Controls.Primitives.ToggleButton AutoSeekButton;
		private bool _contentLoaded;

		public MainWindow()
		{
			this.BassInit();
            this.InitializeComponent();

			this.removeTopMostTimer = new Timer(this.RemoveTopmostCallback, null, 4000, Timeout.Infinite);
			this.saveTimer = new Timer(this.SaveTimerTick, null, 5000, 5000);
			this.sliderTimer = new Timer(this.SliderTimerTick, null, Timeout.Infinite, Timeout.Infinite);
			this.autoSeekTimer = new Timer(this.AutoSeekTimerTick, null, Timeout.Infinite, Timeout.Infinite);

			// auto file restoration
			var p = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			this.filePath = Path.Combine(p, "Transcript.txt");
			if (File.Exists(this.filePath))
			{
				try
				{
					this.mainText.Text = File.ReadAllText(this.filePath);
				}
				catch
				{ }

				// rename old file for backup
				int i = 1;
				while (File.Exists(Path.Combine(p, string.Format("Transcript_backup{0:00}.txt", i))))
					i++;
				File.Move(this.filePath, Path.Combine(p, string.Format("Transcript_backup{0:00}.txt", i)));
			}
		}

		void RemoveTopmostCallback(object state)
		{
			this.Dispatcher.Invoke(new System.Action(() => Topmost = false));
			removeTopMostTimer.Dispose();
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			this.LoadSettings();
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			saveTimer.Dispose();
			saveTimer = null;
			SaveTimerTick(null);

			this.SaveSettings();
			this.BassFree();
		}

		private void LoadSettings()
		{
			this.settings = new TranscriptionAid.Properties.Settings();

			this.RefreshTheme();
			this.mainText.FontSize = this.settings.FontSize;
			this.mainText.SelectionStart = this.settings.SelectionStart;

			this.mainText.ScrollToLine(this.mainText.GetLineIndexFromCharacterIndex(this.mainText.SelectionStart));

			if (!string.IsNullOrEmpty(this.settings.VoiceFile) && File.Exists(this.settings.VoiceFile))
			{
				StartPlayback(this.settings.VoiceFile);
				var posInSeconds = Bass.BASS_ChannelBytes2Seconds(this.bassStream, this.settings.VoiceFilePosition) - 2;
				Bass.BASS_ChannelSetPosition(this.bassStream, posInSeconds);
			}

		}

		private void SaveSettings()
		{
			this.settings.FontSize = this.mainText.FontSize;
			this.settings.SelectionStart = this.mainText.SelectionStart;
			if (this.bassStream != 0)
				this.settings.VoiceFilePosition = Bass.BASS_ChannelGetPosition(this.bassStream);
			else
				this.settings.VoiceFilePosition = 0;
			this.settings.Save();
		}

		private void BassPlay(string fileName)
		{
			// stop & free existing stream if it exists
			if (this.bassStream != 0)
			{
				Bass.BASS_ChannelStop(this.bassStream);
				Bass.BASS_StreamFree(this.bassStream);
				this.bassStream = 0;
			}

			this.bassStream = Bass.BASS_StreamCreateFile(fileName, 0, 0, BASSFlag.BASS_MUSIC_PRESCAN | BASSFlag.BASS_SAMPLE_FLOAT);
			this.bassStreamLength = Bass.BASS_ChannelGetLength(this.bassStream);
			Bass.BASS_ChannelPlay(this.bassStream, false);
			this.settings.VoiceFile = fileName;
		}

		private void BassSeekRelative(double seconds)
		{
			var posInBytes = Bass.BASS_ChannelGetPosition(this.bassStream);
			var posInSeconds = Bass.BASS_ChannelBytes2Seconds(this.bassStream, posInBytes);
			Bass.BASS_ChannelSetPosition(this.bassStream, posInSeconds + seconds);
		}

		private void BassInit()
		{
			try
			{
				Bass.BASS_Init(-1, 44100, BASSInit.BASS_DEVICE_DEFAULT, System.IntPtr.Zero);

				var aac = Bass.BASS_PluginLoad("bass_aac.dll");
				this._bassPlugins = new Dictionary<int, string>();
				this._bassPlugins.Add(aac, "aac");
			}
			catch (Exception err)
			{
				MessageBox.Show(err.ToString());
			}
		}

		private void BassFree()
		{
			Bass.BASS_ChannelStop(bassStream);
			foreach (var plugin in _bassPlugins)
				Bass.BASS_PluginFree(plugin.Key);
			Bass.BASS_Free();
		}

		private void SaveTimerTick(object state)
		{
			try
			{
				string text = mainText.Dispatcher.Invoke(() => mainText.Text);
				File.WriteAllText(filePath, text);
				saveFailed = false;
			}
			catch (Exception err)
			{
				// tell the user once, not on every tick, until a save succeeds again
				if (!saveFailed)
				{
					saveFailed = true;
					MessageBox.Show(err.ToString(), "Nem lehet elmenteni a fájlt!");
				}
			}
		}

		private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			bool handled = false;

			// handle "smart" input for punctuations
			if (this.mainText.SelectionStart > 0)
			{
				var c = this.mainText.Text[this.mainText.SelectionStart - 1];
				if ((e.Text == "," || e.Text == "." || e.Text == "?" || e.Text == "!") && c == ' ')
				{
					// insert punctuation with normal spacing
					e.Handled = true;
					this.mainText.SelectionStart--;
					this.mainText.SelectionLength = 1;
					this.mainText.SelectedText = e.Text + " ";
					this.mainText.SelectionStart = this.mainText.SelectionStart + this.mainText.SelectionLength;
					this.mainText.SelectionLength = 0;
				}
				else if (this.mainText.SelectionStart > 1 && c == ' ')
				{
					var c2 = this.mainText.Text[this.mainText.SelectionStart - 2];
					// check for capitalization after sentence end
					if ((e.Text.Length == 1) && char.IsLetter(e.Text[0]) && sentenceEnd.Contains(c2))
						handled = true;
				}
				else if (c == '\n')
				{
					// capitalize after line break
					handled = true;
				}
			}

			// capitalize first letter when empty document
			if ((this.mainText.Text.Length == 0) || handled)
			{
				mainText.SelectedText = e.Text.ToUpper();
				mainText.SelectionStart = mainText.SelectionStart + mainText.SelectionLength;
				mainText.SelectionLength = 0;
				e.Handled = true;
			}

		}

		private void TextBox_KeyUp(object sender, KeyEventArgs e)
		{
			if((e.Key == Key.Space) || (e.Key == Key.Return))
			{
				// refresh dictionary
				dictionary = BuildDictionary(this.mainText.Text);
			}
			else if ((e.Key != Key.Back) && (e.Key != Key.Delete) && (e.Key != Key.Left) && (e.Key != Key.Right) && (e.Key != Key.Up) && (e.Key != Key.Down) && (e.Key != Key.Home) && (e.Key != Key.End) && (e.Key != Key.PageUp) && (e.Key != Key.PageDown))
			{
				// only do autocomplete when not editing
				if ((this.mainText.SelectionStart == this.mainText.Text.Length) || (this.mainText.Text[this.mainText.SelectionStart] == ' ') || (this.mainText.Text[this.mainText.SelectionStart] == '\r'))
				{
					var m = lastWord.Match(this.mainText.Text, 0, this.mainText.SelectionStart);
					if (m.Success)
					{
						var cand = dictionary.FirstOrDefault(s => s.ToLower().StartsWith(m.Value.ToLower()));
						if (cand != null)
							this.mainText.SelectedText = cand.Substring(m.Value.Length);
					}
				}
			}
		}

		static Regex findWords = new Regex(@"\b[\w'-]+\b(?!$)", RegexOptions.Compiled);
		static Regex lastWord = new Regex(@"\b[\w'-]+(?= ?$)", RegexOptions.Compiled);
		static char[] sentenceEnd = { '.', '!', '?' };
		string[] dictionary = new string[] { };

		private string[] BuildDictionary(string text)
		{
			var d = new Dictionary<string, int>();
			var allWords = findWords.Matches(text).Cast<Match>();

			// count matching words
			foreach (var w in allWords)
				if (w.Value.Length >= 7)
				{
					var s = w.Value.ToLower();
					if (d.ContainsKey(s))
						d[s]++;
					else
						d.Add(s, 1);
				}

			// extract into array, sorted by count & length
			var result = d.OrderBy(i => i.Key.Length).ThenByDescending(i => i.Value).Select(i => i.Key).ToArray();

			return result;
		}

		private void mainText_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Tab:
					// insert extra space for tabs
					if (this.mainText.SelectionLength > 0)
					{
						this.mainText.SelectedText += " ";
						int extraSpace = this.mainText.SelectionLength;
						this.mainText.SelectionLength = 0;
						this.mainText.SelectionStart += extraSpace;
						e.Handled = true;
					}
					break;
				case Key.Space:
					// replace double-space with space at single space position
					if ((this.mainText.SelectionLength == 0) && (this.mainText.SelectionStart > 0) && (this.mainText.Text[this.mainText.SelectionStart - 1] == ' '))
						e.Handled = true;
					break;
				case Key.Escape:
					// do a popup with keyboard shortcuts
					e.Handled = true;
					MessageBox.Show("F1: \tLoad audio\nF2: \tLoad text\nF3: \tSave text as\n\nF5: \tSmaller font\nF6: \tLarger font\nF7: \tToggle theme\n\nF9: \tplay/pause audio\nF10: \taudio back 5 sec\nF11: \taudio fw 5 sec\nF12: \ttoggle auto jumpback", "Keyboard shortcuts");
					break;
				case Key.F5:
					FontSizeDown();
					break;
				case Key.F6:
					FontSizeUp();
					break;
				case Key.F7:
					ToggleTheme();
					break;
				case Key.F1:
					OpenVoice();
					break;
				case Key.F2:
					OpenTxt();
					break;
				case Key.F3:
					SaveAs();
					break;
				case Key.F9:
					this.PlayPauseButton.IsChecked = !this.PlayPauseButton.IsChecked;
					break;
				case Key.System:
					if (e.SystemKey != Key.F10)
						break;
					goto case Key.F10;
				case Key.F10:
					BassSeekRelative(-5);
					e.Handled = true;
					break;
				case Key.F11:
					BassSeekRelative(5);
					break;
				case Key.F12:
					this.AutoSeekButton.IsChecked = !this.AutoSeekButton.IsChecked;
					break;
			}
		}

		private void FontSizeDown()
		{
			// a font size of 0 or less makes WPF throw
			if (this.mainText.FontSize > 2)
				this.mainText.FontSize -= 2;
		}

		private void FontSizeUp()
		{
			this.mainText.FontSize += 2;
		}

		private void ToggleTheme()
		{
			this.settings.DarkTheme = !this.settings.DarkTheme;
			this.RefreshTheme();
		}

		private void OpenTxt()
		{
			var d = new OpenFileDialog();
			d.Title = "Szöveg betöltése";
			d.DefaultExt = "txt";
			d.AddExtension = true;
			d.Filter = "Szövegfájlok|*.txt|Minden fájl|*.*";
			d.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			d.CheckFileExists = true;
			d.Multiselect = false;
			var r = d.ShowDialog();
			if (r.HasValue && r.Value)
			{
				try
				{
					this.mainText.Text = File.ReadAllText(d.FileName);
				}
				catch (Exception err)
				{
					MessageBox.Show(err.ToString(), "Nem lehet megnyitni a fájlt!");
				}
			}
		}

		private void SaveAs()
		{
			var d = new SaveFileDialog();
			d.Title = "Szöveg mentése másként";
			d.DefaultExt = "txt";
			d.AddExtension = true;
			d.Filter = "Szövegfájlok|*.txt|Minden fájl|*.*";
			d.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			d.OverwritePrompt = true;
			var r = d.ShowDialog();
			if (r.HasValue && r.Value)
			{
				try
				{
					File.WriteAllText(d.FileName, this.mainText.Text);
				}
				catch (Exception err)
				{
					MessageBox.Show(err.ToString(), "Nem lehet elmenteni a fájlt!");
				}
			}
		}

		private void OpenVoice()
		{
			var d = new OpenFileDialog();
			d.Title = "Hanganyag betöltése";
			d.Filter = "Hangfájlok|*.mp3;*.mp4;*.wav|Minden fájl|*.*";
			var r = d.ShowDialog();
			if (r.HasValue && r.Value)
				StartPlayback(d.FileName);
		}

		private void StartPlayback(string fileName)
		{
			BassPlay(fileName);
			this.PlaybackSlider.Maximum = this.bassStreamLength;
			this.PlaybackControlsGrid.Visibility = System.Windows.Visibility.Visible;
			this.sliderTimer.Change(200, 200);
			this.PlayPauseButton.IsChecked = false;
		}

		private void RefreshTheme()
		{
			if (this.settings.DarkTheme)
			{
				this.Background = (Brush)Resources["DarkBackground"];
				this.mainText.Foreground = (Brush)Resources["DarkForeground"];
				this.mainText.CaretBrush = (Brush)Resources["DarkForeground"];
			}
			else
			{
				this.Background = (Brush)Resources["LightBackground"];
				this.mainText.Foreground = (Brush)Resources["LightForeground"];
				this.mainText.CaretBrush = (Brush)Resources["LightForeground"];
			}
		}

		void SliderTimerTick(object state)
		{
			try
			{
				var seekPos = Bass.BASS_ChannelGetPosition(this.bassStream);

				this.Dispatcher.BeginInvoke((System.Action<long>)(p => this.PlaybackSlider.Value = p), seekPos);
			}
			catch
			{ }
		}

		void AutoSeekTimerTick(object state)
		{
			this.autoSeekTimer.Change(Timeout.Infinite, Timeout.Infinite);

			Bass.BASS_ChannelPause(this.bassStream);
			Thread.Sleep(SecondsToIntMillisec(this.settings.PauseBetweenSlices));
			if (this.Dispatcher.Invoke(() => this.PlayPauseButton.IsChecked == false))
			{
				Bass.BASS_ChannelPlay(this.bassStream, false);
				BassSeekRelative(-this.settings.OverlapSlices);
				if (this.Dispatcher.Invoke(() => this.AutoSeekButton.IsChecked == true))
					ResetAutoSeekTimer();
			}
		}

		private void PlaybackSlider_MouseDown(object sender, MouseButtonEventArgs e)
		{
			sliderTimer.Change(Timeout.Infinite, Timeout.Infinite);
		}

		private void PlaybackSlider_MouseUp(object sender, MouseButtonEventArgs e)
		{
			Bass.BASS_ChannelSetPosition(this.bassStream, (long)this.PlaybackSlider.Value);
			sliderTimer.Change(200, 200);
		}

		private void PlayPauseButton_Checked(object sender, RoutedEventArgs e)
		{
			this.PlayPauseButton.Content = (Image)this.Resources["PlayImage"];
			this.AutoSeekButton.IsChecked = false;
			Bass.BASS_ChannelPause(this.bassStream);
		}

		private void PlayPauseButton_Unchecked(object sender, RoutedEventArgs e)
		{
			this.PlayPauseButton.Content = (Image)this.Resources["PauseImage"];
			Bass.BASS_ChannelPlay(this.bassStream, false);
		}

		private void AutoSeekButton_Checked(object sender, RoutedEventArgs e)
		{
			ResetAutoSeekTimer();
		}

		private void AutoSeekButton_Unchecked(object sender, RoutedEventArgs e)
		{
			autoSeekTimer.Change(Timeout.Infinite, Timeout.Infinite);
		}

		private void ResetAutoSeekTimer()
		{
			int slice = SecondsToIntMillisec(this.settings.SliceLength);
			autoSeekTimer.Change(slice, Timeout.Infinite);
		}

		private int SecondsToIntMillisec(double sec)
		{
			return (int)(sec * 1000);
		}

		#region Button Callbacks

		private void Voice_Clicked(object sender, RoutedEventArgs e)
		{
			this.OpenVoice();
		}

		private void Open_Clicked(object sender, RoutedEventArgs e)
		{
			this.OpenTxt();
		}

		private void Save_Clicked(object sender, RoutedEventArgs e)
		{
			this.SaveAs();
		}

		private void Smaller_Clicked(object sender, RoutedEventArgs e)
		{
			this.FontSizeDown();
		}

		private void Bigger_Clicked(object sender, RoutedEventArgs e)
		{
			this.FontSizeUp();
		}

		private void Style_Clicked(object sender, RoutedEventArgs e)
		{
			this.ToggleTheme();
		}

		private void Config_Clicked(object sender, RoutedEventArgs e)
		{
			ShowConfig();
		}

		#endregion

		private void ShowConfig()
		{
			var d = new ConfigDialog();
			d.WindowStartupLocation = WindowStartupLocation.CenterScreen;
			d.Topmost = Topmost;
			d.DataContext = this.settings;
			d.ShowDialog();

			if (this.AutoSeekButton.IsChecked != null && this.AutoSeekButton.IsChecked.Value)
			{
				ResetAutoSeekTimer();
			}
		}

		/// <summary>
		/// InitializeComponent
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (_contentLoaded)
			{
				return;
			}
			_contentLoaded = true;
			System.Uri resourceLocater = new System.Uri("/TranscriptionAid;component/mainwindow.xaml", System.UriKind.Relative);
			System.Windows.Application.LoadComponent(this, resourceLocater);
		}
		
		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
			case 1:
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Window_Closing);
			this.Loaded += new System.Windows.RoutedEventHandler(this.Window_Loaded);
			this.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.mainText_PreviewKeyDown);
			return;
			case 2:
			this.mainText = ((System.Windows.Controls.TextBox)(target));
			this.mainText.PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.TextBox_PreviewTextInput);
			this.mainText.KeyUp += new System.Windows.Input.KeyEventHandler(this.TextBox_KeyUp);
			return;
			case 3:
			this.ToolbarGrid = ((System.Windows.Controls.Grid)(target));
			return;
			case 4:
			((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.Voice_Clicked);
			return;
			case 5:
			((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.Open_Clicked);
			return;
			case 6:
			((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.Save_Clicked);
			return;
			case 7:
			((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.Smaller_Clicked);
			return;
			case 8:
			((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.Bigger_Clicked);
			return;
			case 9:
			((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.Style_Clicked);
			return;
			case 10:
			((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.Config_Clicked);
			return;
			case 11:
			this.PlaybackControlsGrid = ((System.Windows.Controls.Grid)(target));
			return;
			case 12:
			this.PlayPauseButton = ((System.Windows.Controls.Primitives.ToggleButton)(target));
			this.PlayPauseButton.Checked += new System.Windows.RoutedEventHandler(this.PlayPauseButton_Checked);
			this.PlayPauseButton.Unchecked += new System.Windows.RoutedEventHandler(this.PlayPauseButton_Unchecked);
			return;
			case 13:
			this.PlaybackSlider = ((System.Windows.Controls.Slider)(target));
			this.PlaybackSlider.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(this.PlaybackSlider_MouseDown);
			this.PlaybackSlider.PreviewMouseUp += new System.Windows.Input.MouseButtonEventHandler(this.PlaybackSlider_MouseUp);
			return;
			case 14:
			this.AutoSeekButton = ((System.Windows.Controls.Primitives.ToggleButton)(target));
			this.AutoSeekButton.Checked += new System.Windows.RoutedEventHandler(this.AutoSeekButton_Checked);
			this.AutoSeekButton.Unchecked += new System.Windows.RoutedEventHandler(this.AutoSeekButton_Unchecked);
			return;
			}
			this._contentLoaded = true;
		}

	}

	class PlaybackRatioConverter : System.Windows.Data.IMultiValueConverter
	{

		public object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			double total = (double)values[0];
			double pauseBetweenSlices = (double)values[1];
			double overlapSize = (double)values[2];
			double diff = total - overlapSize;
			if (diff > 0)
				return string.Format("{0:N2}x", (total / diff) * (1.0d + (pauseBetweenSlices / total)));
			else
				return "∞x";
		}

		public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}

	}

}
