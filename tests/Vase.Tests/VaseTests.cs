/*
 * Runs the built Vase program end to end through dotnet and checks its exit code and combined
 * output. Each test gets its own temporary folder, filled from the Data files beside the test
 * assembly and deleted on dispose. Tests write further inputs there, and Run uses that folder as
 * the working directory, so relative names such as model.arxml resolve inside it. One test drives
 * AutosarModelControl in process instead.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Vector.DaVinci.Workflow.Control.Api;
using Xunit;

namespace Vase.Tests
{
    /// <summary>
    /// Runs the built Vase program as a process in a folder holding a copy of Data/.
    /// </summary>
    public sealed class VaseTests : IDisposable
    {
        /// <summary>
        /// CreateTempSubdirectory makes a new, uniquely named folder. xUnit builds a new instance
        /// for each test and each data row, so no test sees another's files.
        /// </summary>
        private readonly string dir = Directory.CreateTempSubdirectory("vase").FullName;

        public VaseTests()
        {
            // Copies only the top-level files of Data, not its subfolders.
            foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Data")))
            {
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            }
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void Help_PrintsUsage()
        {
            var (exitCode, output) = Run("-h");
            Assert.Equal(0, exitCode);
            Assert.Contains("--define=<name>#<value>", output);
        }

        /// <summary>
        /// Each row breaks one parser rule: an unknown letter, -y with no value, a second python
        /// option, a bare word, and a value given to a flag.
        /// </summary>
        [Theory]
        [InlineData("-x")]
        [InlineData("-y")]
        [InlineData("-y", "a.py", "--python=b.py")]
        [InlineData("stray")]
        [InlineData("--help=yes")]
        public void WrongCommandLine_PrintsUsageAndFails(params string[] args)
        {
            var (exitCode, output) = Run(args);
            Assert.NotEqual(0, exitCode);
            Assert.Contains("Usage:", output);
        }

        [Fact]
        public void Script_SeesModelAndVariables()
        {
            // -d Name#Value adds a variable beside those from vars.xml, and the expected text
            // holds both.
            var (exitCode, output) = Run("-a", "model.arxml", "-d", "Name#Value", "-u", "vars.xml", "-y", "script.py");
            Assert.Equal(0, exitCode);
            Assert.Contains("model.arxml defines Demo, Engine", output);
            Assert.Contains("Name=Value Color=blue", output);
        }

        [Fact]
        public void Script_ImportsModuleFromSearchPath()
        {
            Directory.CreateDirectory(Path.Combine(dir, "mods"));
            Write("mods/greet.py", "def hello():\n    return 'hello from module'\n");
            Write("import.py", "import greet\nprint(greet.hello())\n");
            // The full path of mods goes to -s, so the script's import finds greet.py there.
            var (exitCode, output) = Run("-s", Path.Combine(dir, "mods"), "-y", "import.py");
            Assert.Equal(0, exitCode);
            Assert.Contains("hello from module", output);
        }

        [Fact]
        public void Logger_PrintsLevelsAtOrBelowThreshold()
        {
            Write("log.py", "logger.Log(1, 'level one')\nlogger.Log(5, 'level five')\n");
            // With threshold 2, level 1 is printed since 1 <= 2, and level 5 is not.
            var (exitCode, output) = Run("-l", "2", "-y", "log.py");
            Assert.Equal(0, exitCode);
            Assert.Contains("level one", output);
            Assert.DoesNotContain("level five", output);
        }

        [Fact]
        public void Model_ListsOnlyDanglingReferences()
        {
            Write("refs.py", "for r in model.UnresolvedReferences:\n    print('unresolved ' + r)\n");
            var (exitCode, output) = Run("-a", "model.arxml", "-a", "uses.arxml", "-y", "refs.py");
            Assert.Equal(0, exitCode);
            Assert.Contains("unresolved /Demo/Engine/Behavior", output);
            // The trailing newline keeps this from matching the start of the /Demo/Engine/Behavior
            // line. /Demo/Engine is defined by model.arxml, so it resolves.
            Assert.DoesNotContain("unresolved /Demo/Engine\n", output);
        }

        [Fact]
        public void AutosarModelControl_ListsUnresolvedReferences()
        {
            IAutosarModelControl control = new AutosarModelControl();
            control.LoadFiles(new[] { Path.Combine(dir, "model.arxml"), Path.Combine(dir, "uses.arxml") });
            Assert.Equal(new[] { "/Demo/Engine/Behavior" }, control.UnresolvedReferences);
        }

        [Fact]
        public void ElementDefinedInTwoFiles_Warns()
        {
            // The copy defines the same paths as model.arxml. Packages are not reported, so only
            // /Demo/Engine is warned of, named after copy.arxml, the file loaded second. A warning
            // alone still gives exit code 0.
            File.Copy(Path.Combine(dir, "model.arxml"), Path.Combine(dir, "copy.arxml"));
            var (exitCode, output) = Run("-a", "model.arxml", "-a", "copy.arxml");
            Assert.Equal(0, exitCode);
            Assert.Contains("Warning COMPONENT_WARNING: " + Path.Combine(dir, "copy.arxml") + ": /Demo/Engine", output);
        }

        [Fact]
        public void Postfix_SavesChangedCopyStrippedAndDeletesTheOther()
        {
            // The script empties ELEMENTS only in the uses copy. The assertions expect -p out to
            // work on <name>_out.arxml copies, keep only the changed one, strip its now empty
            // ELEMENTS element and leave the inputs unchanged.
            Write("empty.py", "for f in model.Files:\n    if f.FilePath.endswith('uses_out.arxml'):\n"
                + "        for e in f.Document.GetElementsByTagName('ELEMENTS'):\n            e.RemoveAll()\n");
            var originals = new[] { "model.arxml", "uses.arxml" }.Select(f => File.ReadAllText(Path.Combine(dir, f))).ToArray();

            var (exitCode, output) = Run("-a", "model.arxml", "-a", "uses.arxml", "-p", "out", "-y", "empty.py");

            Assert.Equal(0, exitCode);
            Assert.DoesNotContain("Error", output);
            Assert.False(File.Exists(Path.Combine(dir, "model_out.arxml")));
            var saved = File.ReadAllText(Path.Combine(dir, "uses_out.arxml"));
            Assert.DoesNotContain("ELEMENTS", saved);
            Assert.Contains("<SHORT-NAME>Demo</SHORT-NAME>", saved);
            Assert.Equal(originals, new[] { "model.arxml", "uses.arxml" }.Select(f => File.ReadAllText(Path.Combine(dir, f))));
        }

        [Theory]
        [InlineData("-d NoHash", "Error InvalidDefineString")]
        [InlineData("-d #Value", "Error EmptyDefineName")]
        [InlineData("-u vars.xml -d Color#red", "Error RedefinitionForUserVariable")]
        [InlineData("-u bad.xml", "Error Vase_VersionInfoInvalidSchema")]
        [InlineData("-u missing.xml", "Error UserVariableFileNotFound")]
        [InlineData("-u twice.xml", "Error UserVariableRedefinition")]
        [InlineData("-d a#1 -d a#2", "Error UserVariableRedefinition: The user variable a is defined twice.")]
        [InlineData("-l two", "Error InvalidSwitchArgument")]
        [InlineData("-y syntax.py", "Error CompileErrorsPythonScript")]
        [InlineData("-y raise.py", "Error ExceptionThrownByPythonScript", "ValueError: boom")]
        [InlineData("-a new.arxml", "Fatal UnsupportedSchemaVersion: Unsupported AUTOSAR schema version '00046'")]
        [InlineData("-v -a missing.arxml", "Error INPUT_FILE_DOES_NOT_EXIST", "1 error(s), 1 warning(s)")]
        [InlineData("-a junk.arxml", "Error MODEL_FILE_CANNOT_BE_OPENED")]
        [InlineData("-a model.arxml -p out -y badname.py", "Error XML_VALIDATION_ERROR", "'1bad'")]
        public void Error_IsPrintedAndFails(string args, params string[] expected)
        {
            // Every row writes all these inputs, which is harmless because each row runs in a
            // fresh folder.
            Write("bad.xml", "<UserVariables><Other name='a' value='b'/></UserVariables>");
            Write("twice.xml", "<UserVariables><UserVariable name='a' value='1'/><UserVariable name='a' value='2'/></UserVariables>");
            Write("syntax.py", "x = (\n");
            Write("raise.py", "raise ValueError('boom')\n");
            // Changing the schema file name makes the version in schemaLocation read 00046, which
            // the program rejects as fatal.
            Write("new.arxml", File.ReadAllText(Path.Combine(dir, "model.arxml")).Replace("AUTOSAR_4-2-2.xsd", "AUTOSAR_00046.xsd"));
            Write("junk.arxml", "not xml");
            // Sets the second SHORT-NAME of the first file to 1bad. With -p out the saved copy is
            // validated, and the expected error names that value.
            Write("badname.py", "list(model.Files)[0].Document.GetElementsByTagName('SHORT-NAME')[1].InnerText = '1bad'\n");

            // Rows separate arguments by single spaces, so a plain split rebuilds the argument
            // array.
            var (exitCode, output) = Run(args.Split(' '));

            Assert.NotEqual(0, exitCode);
            foreach (var text in expected)
            {
                Assert.Contains(text, output);
            }
        }

        private void Write(string name, string text)
        {
            File.WriteAllText(Path.Combine(dir, name), text);
        }

        private (int ExitCode, string Output) Run(params string[] args)
        {
            var start = new ProcessStartInfo("dotnet") { WorkingDirectory = dir, RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Vector.DaVinci.Vase.dll"));
            foreach (var arg in args)
            {
                start.ArgumentList.Add(arg);
            }
            using (var process = Process.Start(start))
            {
                // Stderr is read asynchronously while stdout is read to the end, so a full stderr
                // pipe cannot stall the child while the test waits on stdout. The two streams are
                // joined with stdout first.
                var error = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEnd() + error.Result;
                // Waits for exit after both reads, so that ExitCode is available.
                process.WaitForExit();
                return (process.ExitCode, output);
            }
        }
    }
}
