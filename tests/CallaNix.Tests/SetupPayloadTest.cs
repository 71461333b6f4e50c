using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace CallaNix.Tests {
    public class SetupPayloadTest {
        [Fact]
        public void SetupCarriesTheLauncherThatInstallWritesOut() {
            // DoInstall reads this resource from the setup's own assembly.
            Assembly setup = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "CallaNix.exe"));
            using (Stream stream = setup.GetManifestResourceStream("MelvotroLauncher.exe")) {
                // GetManifestResourceStream returns null, not an exception, when no resource has
                // this exact name.
                Assert.NotNull(stream);
                MemoryStream bytes = new MemoryStream();
                stream.CopyTo(bytes);
                // Loading the bytes proves the payload is a loadable assembly named
                // MelvotroLauncher, not just any file.
                Assert.Equal("MelvotroLauncher", Assembly.Load(bytes.ToArray()).GetName().Name);
            }
        }
    }
}
