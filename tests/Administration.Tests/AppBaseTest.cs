using System;
using System.IO;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Administration.Tests
{
    /// <summary>
    /// The runner gives the test domain a base directory without the trailing separator that the
    /// program's paths (BaseDirectory + "down\") expect, as the program's own domain has it.
    /// </summary>
    public abstract class AppBaseTest
    {
        static AppBaseTest()
        {
            SetBaseDirectory(AppDomain.CurrentDomain.BaseDirectory);
        }

        /// <summary>
        /// Makes folder, with a trailing separator, the domain's base directory.
        /// </summary>
        protected static void SetBaseDirectory(string folder)
        {
            PropertyInfo property = typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance);
            AppDomainSetup setup = (AppDomainSetup)property.GetValue(AppDomain.CurrentDomain);
            setup.ApplicationBase = folder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        }
    }
}
