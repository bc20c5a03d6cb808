/*
 * These tests check the views against the code by comparing compiler output in obj with the
 * hand-written source. The theory takes each case of Connect from the source file and from the
 * generated .g.cs, and requires the two lists to match. The fact reads the compiled resource file
 * and requires it to hold both views' BAML and every image Source in MainWindow.xaml. All paths
 * come from the test's own output folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text.RegularExpressions;
using Xunit;

namespace TranscriptionAid.Tests
{
	// The views join the code only where the markup compiler numbers their elements as Connect in the code reads them.
	public class ViewsTests
	{
		/// <summary>
		/// For a base of tests/bin/Debug/net48/, TestBin is tests/bin/Debug, Src is the sibling
		/// src, and Obj is src/obj/Debug/net48.
		/// </summary>
		static readonly string TestBin = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, ".."));
		static readonly string Src = Path.GetFullPath(Path.Combine(TestBin, "..", "..", "..", "src"));
		static readonly string Obj = Path.Combine(Src, "obj", Path.GetFileName(TestBin), "net48");

		// The statements of each case of Connect, with the root's cast written as the code writes it: "this".
		static List<string> Connections(string path, string className)
		{
			var code = File.ReadAllText(path);
			int start = code.IndexOf("IComponentConnector.Connect(");
			// When Connect is missing, start is -1 and the call throws, failing the test.
			var body = code.Substring(start, code.IndexOf("this._contentLoaded = true;", start) - start);
			var result = new List<string>();
			string id = "";
			foreach (var raw in body.Split('\n'))
			{
				// Each statement gets its case label as a prefix, so a moved element fails the
				// test, while sorting ignores statement order.
				var line = raw.Trim().Replace("((TranscriptionAid." + className + ")(target))", "this");
				if (line.StartsWith("case "))
					id = line;
				else if (line.StartsWith("this.") || line.StartsWith("(("))
					result.Add(id + " " + line);
			}
			result.Sort(StringComparer.Ordinal);
			return result;
		}

		[Theory]
		[InlineData("MainWindow", "MainWindow.cs")]
		[InlineData("ConfigDialog", "ConfigDialog.xaml.cs")]
		public void EachViewConnectsAsItsCodeReadsIt(string view, string code)
		{
			var expected = Connections(Path.Combine(Src, code), view);
			Assert.NotEmpty(expected);
			Assert.Equal(expected, Connections(Path.Combine(Obj, view + ".g.cs"), view));
		}

		[Fact]
		public void TheResourcesHoldTheViewsAndTheImagesTheMainWindowNames()
		{
			var keys = new HashSet<string>();
			using (var reader = new ResourceReader(Path.Combine(Obj, "TranscriptionAid.g.resources")))
			{
				var e = reader.GetEnumerator();
				while (e.MoveNext())
					keys.Add((string)e.Key);
			}
			// Resource keys are stored in lower case, so the image paths are lowered before the
			// subset check.
			var images = Regex.Matches(File.ReadAllText(Path.Combine(Src, "MainWindow.xaml")), "Source=\"([^\"]+)\"")
				.Select(m => m.Groups[1].Value.ToLowerInvariant()).ToList();
			Assert.NotEmpty(images);
			Assert.Subset(keys, new HashSet<string>(images.Concat(new[] { "mainwindow.baml", "configdialog.baml" })));
		}
	}
}
