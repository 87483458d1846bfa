using System;
using System.IO;
using PhoneHost;
using Xunit;

namespace LANTALIO.Tests
{
    /// <summary>Starts the app on the host's phone with HOME set to a fresh folder (a clean phone).</summary>
    public static class TestPhone
    {
        public static Phone Start(string home = null)
        {
            home ??= System.IO.Path.Combine(System.IO.Path.GetTempPath(), "hlmphone-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("HOME", home);
            Xamarin.Essentials.Connectivity.NetworkAccess = Xamarin.Essentials.NetworkAccess.Internet;
            var phone = Phone.Start();
            Assert.Empty(phone.TakeErrors());
            return phone;
        }

        /// <summary>The rows of a page's gamepad grid.</summary>
        public static int PadRows(object page) =>
            ((LANTALIO.Control.GameControllerArray)typeof(LANTALIO.Visual.HLMPage).GetProperty("GameControllerArray", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(page)).RowCount();

        /// <summary>Runs host commands one after the other; each must run without an error of the app.</summary>
        public static string Do(this Phone phone, params string[] commands)
        {
            string last = "";
            foreach (var command in commands)
            {
                last = phone.Run(command);
                Assert.DoesNotContain("error: ", last);
            }
            return last;
        }
    }
}
