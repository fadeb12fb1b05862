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
            PropertyInfo property = typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance);
            AppDomainSetup setup = (AppDomainSetup)property.GetValue(AppDomain.CurrentDomain);
            setup.ApplicationBase = setup.ApplicationBase.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        }
    }
}
