// Stand-in for what a Xamarin.Forms platform (Android's Forms.Init and its services) gives the
// shared code: the main thread, timers, the animation ticker, named font sizes, opening a link in
// the browser (printed), system resources, and the app's own platform services (files, sounds,
// email; sounds and email are printed).
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SolneDex;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    class PlatformServices : IPlatformServices
    {
        readonly MainLoop loop;

        public PlatformServices(MainLoop loop)
        {
            this.loop = loop;
        }

        public bool IsInvokeRequired => Thread.CurrentThread != loop.Thread;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => loop.Add(TimeSpan.Zero, action, false);

        public Ticker CreateTicker() => new LoopTicker(loop);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Medium: return 16;
                case NamedSize.Large: return 20;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Task.FromResult<Stream>(null);

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public void OpenUriAction(Uri uri) => Console.WriteLine("[browser] " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            void schedule() => loop.Add(interval, () => { if (callback()) schedule(); }, true);
            schedule();
        }

        public void QuitApplication()
        {
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
    }

    /// <summary>Drives animations at about 60 frames a second while any runs.</summary>
    class LoopTicker : Ticker
    {
        readonly MainLoop loop;
        int generation;

        public LoopTicker(MainLoop loop)
        {
            this.loop = loop;
        }

        protected override void EnableTimer()
        {
            var current = ++generation;
            void tick() => loop.Add(TimeSpan.FromMilliseconds(16), () => { if (current == generation) { SendSignals(); tick(); } }, true);
            tick();
        }

        protected override void DisableTimer() => generation++;
    }

    class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>The app's deployment files lie in content/ beside the host; its data in DataDirectory.</summary>
    class DeviceFiles : IFileHelper
    {
        public static string DataDirectory { get; set; }

        public string LocalDirectory => DataDirectory;

        public string DeploymentDirectory => Path.Combine(AppContext.BaseDirectory, "content");

        /// <summary>
        /// Like the phone's, it leaves a file that is already there, and it copies asynchronously:
        /// the caller's await returns to the main loop first.
        /// </summary>
        public async Task CopyDeploymentFile(string deploymentSubPath, string toPath)
        {
            await Task.Yield();
            if (!File.Exists(toPath))
                File.Copy(Path.Combine(DeploymentDirectory, deploymentSubPath), toPath);
        }

        public Task<bool> DeploymentFileExists(string deploymentSubPath) => Task.FromResult(File.Exists(Path.Combine(DeploymentDirectory, deploymentSubPath)));

        public Task<Stream> GetDeploymentFileStream(string deploymentSubPath) => Task.FromResult<Stream>(File.OpenRead(Path.Combine(DeploymentDirectory, deploymentSubPath)));
    }

    class SoundPlayerFactory : ISoundPlayerFactory
    {
        class Player : ISoundPlayer
        {
            public string Path;
            public double Volume = 1;

            public void Play() => Console.WriteLine($"[sound] {Path} volume {Volume:0.##}");

            public void SetVolume(double volume) => Volume = volume;
        }

        public ISoundPlayer Create(string path) => new Player { Path = path };
    }

    class EmailSender : IEmailSender
    {
        public Task SendEmail(string subject, string messageBody)
        {
            Console.WriteLine($"[email] {subject}\n{messageBody}");
            return Task.CompletedTask;
        }
    }
}
