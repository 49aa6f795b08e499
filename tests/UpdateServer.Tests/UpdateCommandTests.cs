/*
 * Checks how a pipe-separated command line becomes an ExecuteFileCommand or a MakeShortcutCommand,
 * how missing fields default, which lines give null, and that ToString parses back to an equal
 * command. It also runs an installation command, which must wait for its program, and a shortcut
 * command, which must write a .url file on the desktop.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace UpdateServer.Tests
{
    public class UpdateCommandTests
    {
        const string Root = "/opt/demo";

        [Fact]
        public void ParsesExecuteCommands()
        {
            // Field order is kind, execution type, path, arguments, optional flag, option text and
            // option detail. The path is combined with the root.
            var com = (ExecuteFileCommand)UpdateCommand.Parse("Execute|Installation|tools/setup.exe|/q|true|Runtime|Needed to run", Root);
            Assert.Equal(ExecuteFileCommand.ExeType.Installation, com.ExecutionType);
            Assert.Equal(Path.Combine(Root, "tools/setup.exe"), com.FileName);
            Assert.Equal("/q", com.Arguments);
            Assert.True(com.IsOptional);
            Assert.Equal("Runtime", com.OptionText);
            Assert.Equal("Needed to run", com.OptionDetail);

            // With only three fields, arguments and option texts come back empty and the command
            // is not optional.
            com = (ExecuteFileCommand)UpdateCommand.Parse("Execute|Open|readme.txt", Root);
            Assert.Equal(ExecuteFileCommand.ExeType.Open, com.ExecutionType);
            Assert.Equal(Path.Combine(Root, "readme.txt"), com.FileName);
            Assert.Equal("", com.Arguments);
            Assert.False(com.IsOptional);
            Assert.Equal("", com.OptionText);
            Assert.Equal("", com.OptionDetail);

            // A URL target is kept as given and is not combined with the root.
            com = (ExecuteFileCommand)UpdateCommand.Parse("Execute|URL|https://example.org/help", Root);
            Assert.Equal(ExecuteFileCommand.ExeType.URL, com.ExecutionType);
            Assert.Equal("https://example.org/help", com.FileName);
        }

        [Fact]
        public void ParsesShortcutCommands()
        {
            var com = (MakeShortcutCommand)UpdateCommand.Parse("Shortcut|bin/app.exe|Demo App", Root);
            Assert.Equal(Path.Combine(Root, "bin/app.exe"), com.FileName);
            Assert.Equal("Demo App", com.Name);

            // Without a name field, the shortcut is named after the file without its extension, so
            // bin/app.exe gives "app".
            com = (MakeShortcutCommand)UpdateCommand.Parse("Shortcut|bin/app.exe", Root);
            Assert.Equal("app", com.Name);
        }

        [Fact]
        public void LineThatIsNoCommandGivesNull()
        {
            Assert.Null(UpdateCommand.Parse("", Root));
            Assert.Null(UpdateCommand.Parse("Install the runtime first", Root));
            // An execution type that is not one of the enum names gives null rather than throwing.
            Assert.Null(UpdateCommand.Parse("Execute|Later|app.exe", Root));
        }

        [Fact]
        public void ToStringIsReadBackToTheSameCommand()
        {
            // "C:\Apps\Demo" is a relative folder under Mono, as the wizard makes it.
            foreach (string root in new[] { Root, "C:\\Apps\\Demo" })
            {
                var exe = (ExecuteFileCommand)UpdateCommand.Parse("Execute|Installation|setup.exe|/q|true|Runtime|Detail", root);
                var exe2 = (ExecuteFileCommand)UpdateCommand.Parse(exe.ToString(), root);
                Assert.Equal(exe.ExecutionType, exe2.ExecutionType);
                Assert.Equal(exe.FileName, exe2.FileName);
                Assert.Equal(exe.Arguments, exe2.Arguments);
                Assert.Equal(exe.IsOptional, exe2.IsOptional);
                Assert.Equal(exe.OptionText, exe2.OptionText);
                Assert.Equal(exe.OptionDetail, exe2.OptionDetail);

                var url = (ExecuteFileCommand)UpdateCommand.Parse("Execute|URL|" + root, root);
                // The URL target here is the root string itself. It must come back unchanged,
                // without being combined with the root a second time.
                Assert.Equal(root, ((ExecuteFileCommand)UpdateCommand.Parse(url.ToString(), root)).FileName);

                var shortcut = (MakeShortcutCommand)UpdateCommand.Parse("Shortcut|app.exe|Demo", root);
                var shortcut2 = (MakeShortcutCommand)UpdateCommand.Parse(shortcut.ToString(), root);
                Assert.Equal(shortcut.FileName, shortcut2.FileName);
                Assert.Equal(shortcut.Name, shortcut2.Name);
            }
        }

        [Fact]
        public void InstallationWaitsForItsProgram()
        {
            string root = TestPackage.NewFolder();
            // The script sleeps a second before it writes its first argument to done.txt. The read
            // below finds the file only if ExecuteUpdate waited for the process to exit.
            File.WriteAllText(Path.Combine(root, "setup.sh"), "#!/bin/sh\nsleep 1\necho \"$1\" > \"$(dirname \"$0\")/done.txt\"\n");
            // The script must be executable before it is run, so chmod is awaited first.
            Process.Start("chmod", "+x \"" + Path.Combine(root, "setup.sh") + "\"").WaitForExit();

            UpdateCommand.Parse("Execute|Installation|setup.sh|quiet", root).ExecuteUpdate(root, root);

            Assert.Equal("quiet\n", File.ReadAllText(Path.Combine(root, "done.txt")));
        }

        [Fact]
        public void ShortcutIsWrittenOnTheDesktop()
        {
            string name = "Demo " + Guid.NewGuid().ToString("N");
            // The expected file is the shortcut name plus .url in the desktop folder. A random
            // name avoids clashing with existing files.
            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), name + ".url");
            try
            {
                UpdateCommand.Parse("Shortcut|app.exe|" + name, Root).ExecuteUpdate(Root, Root);
                Assert.Equal("[InternetShortcut]\r\nURL=file:///" + Path.Combine(Root, "app.exe") + "\r\n", File.ReadAllText(file));
            }
            finally
            {
                // The desktop file is removed even when the assertion fails.
                File.Delete(file);
            }
        }
    }
}
