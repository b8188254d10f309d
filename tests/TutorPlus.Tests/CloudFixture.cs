/*
 * Runs one CloudServer on the port of the WelvitorApiUrl app setting, reading accounts.json beside
 * the test binaries; xUnit builds this fixture once for the Cloud collection, shares it across
 * that collection's classes and disposes it, which stops the server, after they finish.
 */
using System;
using System.Configuration;
using System.IO;
using System.Threading.Tasks;
using WelvitorCloud;
using Xunit;

namespace TutorPlus.Tests
{
    public class CloudFixture : IDisposable
    {
        public const string Email = "teacher@example.com";
        public const string Password = "tutorplus";

        public CloudFixture()
        {
            var address = new Uri(ConfigurationManager.AppSettings["WelvitorApiUrl"]);
            Server = new CloudServer(address.Port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "accounts.json"));
            Server.Start();
        }

        public CloudServer Server { get; }

        public static async Task<T> Within<T>(TaskCompletionSource<T> source)
        {
            // Fails the test after ten seconds instead of letting it hang; once this passes,
            // Result reads an already finished task.
            Assert.Same(source.Task, await Task.WhenAny(source.Task, Task.Delay(10000)));
            return source.Task.Result;
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }

    [CollectionDefinition("Cloud")]
    public class CloudCollection : ICollectionFixture<CloudFixture>
    {
    }
}
