// A stand-in for the phone platform, nothing more: it gives MAUI's portable build what a
// platform supplies (a dispatcher, a file system and alert display), starts the app as a
// platform does, shows the top page as text and takes typed input for it.
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Handlers;
using NoRegrets;

namespace Host;

public class Phone
{
    private readonly Loop _loop = new();
    private readonly TextWriter _output;
    private readonly ConditionalWeakTable<CollectionView, List<View>> _items = new();
    private readonly List<View> _controls = new();
    private Window _window = null!;

    private Phone(TextWriter output)
    {
        _output = output;
    }

    public Page TopPage => ((NavigationPage)_window.Page!).CurrentPage;

    /// <summary>
    /// Reads one line at a time until the end of input: "N text" types into entry N, "N" taps
    /// button N or checks radio button N.
    /// </summary>
    public static void Main()
    {
        var phone = Start(Console.Out);
        string? line;
        while ((line = Console.ReadLine()) != null)
        {
            phone.Type(line);
        }
    }

    /// <summary>
    /// Starts the app through MauiProgram.CreateMauiApp(), its IApplication and CreateWindow, and
    /// shows the start page.
    /// </summary>
    public static Phone Start(TextWriter output)
    {
        var phone = new Phone(output);
        DispatcherProvider.SetCurrent(phone._loop);
        typeof(FileSystem).GetMethod("SetCurrent", BindingFlags.NonPublic | BindingFlags.Static)!
            .Invoke(null, new object[] { new PhoneFileSystem() });
        phone._loop.Run(() =>
        {
            var mauiApp = MauiProgram.CreateMauiApp();
            var context = new MauiContext(new PhoneServices(mauiApp.Services, phone.ShowAlert));
            var application = mauiApp.Services.GetRequiredService<IApplication>();
            phone._window = (Window)application.CreateWindow(new ActivationState(context));
            Attach(phone._window, new WindowStandIn(), context);
            Attach(phone._window.Page!, new NavigationStandIn(), context);
        });
        phone.Show();
        return phone;
    }

    /// <summary>
    /// Takes one typed line, lets the app finish what it started, and shows the top page.
    /// </summary>
    public void Type(string line)
    {
        var parts = line.Trim().Split(' ', 2);
        if (!int.TryParse(parts[0], out int number) || number < 1 || number > _controls.Count)
        {
            _output.WriteLine($"No control numbered {parts[0]}.");
            return;
        }
        _loop.Run(() =>
        {
            switch (_controls[number - 1])
            {
                case Entry entry:
                    entry.Text = parts.Length > 1 ? parts[1] : string.Empty;
                    break;
                case RadioButton radioButton:
                    radioButton.IsChecked = true;
                    break;
                case Button button:
                    button.SendClicked();
                    break;
            }
        });
        Show();
    }

    private void Show()
    {
        _controls.Clear();
        _output.WriteLine($"== {TopPage.GetType().Name}");
        Write(TopPage);
        _output.WriteLine();
    }

    private void Write(Element element)
    {
        switch (element)
        {
            case Label label:
                if (!string.IsNullOrEmpty(label.Text))
                    _output.WriteLine(label.Text);
                break;
            case Entry entry:
                Number(entry, $"[{entry.Placeholder}] {entry.Text}");
                break;
            case RadioButton radioButton:
                Number(radioButton, $"({(radioButton.IsChecked ? "x" : " ")}) {radioButton.Content}");
                break;
            case Button button:
                Number(button, $"<{button.Text}>");
                break;
            case CollectionView list:
                // A platform's list makes each item's view from the template, with the item as
                // its binding context; they are kept while the page stands.
                foreach (var view in _items.GetValue(list, MakeItems))
                    Write(view);
                break;
            default:
                foreach (var child in ((IVisualTreeElement)element).GetVisualChildren())
                    Write((Element)child);
                break;
        }
    }

    private static List<View> MakeItems(CollectionView list)
    {
        var views = new List<View>();
        foreach (var item in list.ItemsSource ?? Array.Empty<object>())
        {
            var view = (View)list.ItemTemplate.CreateContent();
            view.BindingContext = item;
            views.Add(view);
        }
        return views;
    }

    private void Number(View control, string text)
    {
        _controls.Add(control);
        _output.WriteLine($"{_controls.Count} {text}");
    }

    private Task<bool> ShowAlert(Page page, AlertArguments alert)
    {
        _output.WriteLine($"! {alert.Title}: {alert.Message} [{alert.Accept ?? alert.Cancel}]");
        return Task.FromResult(alert.Accept != null);
    }

    private static void Attach(IElement element, IElementHandler handler, IMauiContext context)
    {
        handler.SetMauiContext(context);
        element.Handler = handler;
    }

    /// <summary>
    /// The app's UI thread: it runs what the app posts to it, and counts the async void handlers
    /// still running, so that each step ends when the app has finished it.
    /// </summary>
    private sealed class Loop : SynchronizationContext, IDispatcherProvider, IDispatcher
    {
        private readonly BlockingCollection<(SendOrPostCallback Callback, object? State)> _queue = new();
        private int _operations;

        public override void Post(SendOrPostCallback d, object? state) => _queue.Add((d, state));
        public override void OperationStarted() => Interlocked.Increment(ref _operations);
        public override void OperationCompleted() => Interlocked.Decrement(ref _operations);

        public void Run(Action action)
        {
            var previous = Current;
            SetSynchronizationContext(this);
            try
            {
                action();
                while (Volatile.Read(ref _operations) > 0 || _queue.Count > 0)
                {
                    if (!_queue.TryTake(out var work, TimeSpan.FromSeconds(30)))
                        throw new TimeoutException("The app did not finish its work.");
                    work.Callback(work.State);
                }
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }

        public IDispatcher GetForCurrentThread() => this;
        public bool IsDispatchRequired => Current != this;
        public bool Dispatch(Action action)
        {
            Post(_ => action(), null);
            return true;
        }
        public bool DispatchDelayed(TimeSpan delay, Action action)
        {
            Task.Delay(delay).ContinueWith(_ => Dispatch(action));
            return true;
        }
        public IDispatcherTimer CreateTimer() => throw new NotSupportedException("The stand-in has no timers.");
    }

    /// <summary>
    /// The app's data folder and its package files, which lie beside the app.
    /// </summary>
    private sealed class PhoneFileSystem : IFileSystem
    {
        public string CacheDirectory => Path.GetTempPath();
        public string AppDataDirectory => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
        public Task<Stream> OpenAppPackageFileAsync(string filename) => Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));
        public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, filename)));
    }

    /// <summary>
    /// The app's services, with the alert display that MAUI's window asks for under its key.
    /// </summary>
    private sealed class PhoneServices(IServiceProvider services, Func<Page, AlertArguments, Task<bool>> showAlert) : IKeyedServiceProvider
    {
        public object? GetService(Type serviceType) => services.GetService(serviceType);
        public object? GetKeyedService(Type serviceType, object? serviceKey) =>
            serviceKey is "Microsoft.Maui.Controls.DisplayAlert" ? showAlert : ((IKeyedServiceProvider)services).GetKeyedService(serviceType, serviceKey);
        public object GetRequiredKeyedService(Type serviceType, object? serviceKey) =>
            GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"No service {serviceType} under {serviceKey}.");
    }

    private sealed class WindowStandIn() : ElementHandler<IWindow, object>(ElementMapper)
    {
        protected override object CreatePlatformElement() => new object();
    }

    private sealed class PageStandIn() : ViewHandler<IView, object>(ViewMapper)
    {
        protected override object CreatePlatformView() => new object();
    }

    /// <summary>
    /// Shows each new navigation stack at once: its pages get handlers, and the navigation is
    /// reported finished.
    /// </summary>
    private sealed class NavigationStandIn() : ViewHandler<IStackNavigationView, object>(ViewMapper, new CommandMapper<IStackNavigationView, NavigationStandIn>
    {
        ["RequestNavigation"] = (handler, view, request) =>
        {
            var stack = ((NavigationRequest)request!).NavigationStack;
            foreach (var page in stack.Where(page => page.Handler == null))
                Attach(page, new PageStandIn(), handler.MauiContext!);
            view.NavigationFinished(stack);
        }
    })
    {
        protected override object CreatePlatformView() => new object();
    }
}
