namespace TranscriptionAid
{
	public class App : System.Windows.Application
	{
		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			this.StartupUri = new System.Uri("MainWindow.xaml", System.UriKind.Relative);
		}
		
		/// <summary>
		/// Application Entry Point.
		/// </summary>
		[System.STAThreadAttribute()]
		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
		public static void Main()
		{
			TranscriptionAid.App app = new TranscriptionAid.App();
			app.InitializeComponent();
			app.Run();
		}
	}
}
