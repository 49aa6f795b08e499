/*
 * Calls the private assembly-resolve handler in Program through reflection. It checks that a name
 * the handler recognises loads an assembly and that any other name gets null, which leaves the
 * lookup to the runtime.
 */
using System;
using System.Reflection;
using Xunit;

namespace UpdateServer.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// The handler Main registers for assemblies that are not beside the executable.
        /// </summary>
        static Assembly resolve(string name)
        {
            // The handler is private and static, so it is found by name with NonPublic | Static
            // and invoked with a null target.
            MethodInfo handler = typeof(AppIcon).Assembly.GetType("UpdateServer.Program")
                .GetMethod("CurrentDomain_AssemblyResolve", BindingFlags.NonPublic | BindingFlags.Static);
            // A null sender is passed, so the handler is checked only on the name held in
            // ResolveEventArgs.
            return (Assembly)handler.Invoke(null, new object[] { null, new ResolveEventArgs(name) });
        }

        [Fact]
        public void EmbeddedLibraryLoadsAndOtherNamesAreLeftToTheRuntime()
        {
            Assert.Equal("DotNetZip", resolve("DotNetZip, Version=1.16.0.0, Culture=neutral").GetName().Name);
            // A null result means the handler declined the name.
            Assert.Null(resolve("UpdateServer.XmlSerializers, Version=1.0.0.0, Culture=neutral"));
        }
    }
}
