/*
 * Checks the WPF project's XAML and registrations without building it: it finds the project's src
 * folder by walking up from the test output, reads XAML and C# files as text, and resolves short
 * type names by reflection over the UntisTool assembly and the ZALVOTRO assemblies it references.
 * A registration regex pairs view names with view models, and a binding parser pulls the path from
 * each {Binding}. Three tests use these: binding paths must name properties of the mapped view
 * model or of the view itself, ribbon NavigateTo targets must be types that have a page, and every
 * ShowWindow<...> call must name a registered view model.
 */
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;

using ZALVOTRO.UntisTool.Modul.SchILD.ViewModels;
using ZALVOTRO.UntisTool.Modul.Untis.ViewModels;
using ZALVOTRO.UntisTool.ViewModels;

namespace ZALVOTRO.Tests.Wpf;

/// <summary>
/// Reads ZALVOTRO.UntisTool.WPF's XAML (the WPF program cannot be built into this net10.0 test) and follows each
/// binding to the view model its view is mapped to, as PageService, IView&lt;&gt; and the window
/// registrations in App.xaml.cs map them.
/// </summary>
public sealed partial class XamlBindingTests
{
    /// <summary>
    /// Resolved once, when the class is first used; if no src folder is found, the
    /// DirectoryNotFoundException fails every test.
    /// </summary>
    private static readonly string s_src = FindSource();

    /// <summary>
    /// The root assembly for FindType and for the full type names of the ribbon targets.
    /// </summary>
    private static readonly Assembly s_untisTool = typeof(MainViewModel).Assembly;

    /// <summary>Views whose view model is set in code, not through a registration.</summary>
    private static readonly (string View, Type ViewModel)[] s_manual =
    [
        ("MainWindow", typeof(MainViewModel)),
        ("UntisCustomWindow", typeof(UntisCustomViewModel<>)),
        ("SelectPeriodeView", typeof(SelectPeriodeViewModel)),
    ];

    [Fact]
    public void BindingsNamePropertiesOfTheViewModel()
    {
        // A view can map to several view models, and the loop checks every binding against each of
        // them.
        var viewModels = Registrations().Concat(s_manual).ToLookup(r => r.View, r => r.ViewModel);
        List<string> errors = [];
        int checkedViews = 0;

        foreach (string file in Directory.EnumerateFiles(s_src, "*.xaml", SearchOption.AllDirectories))
        {
            XElement root = XElement.Load(file);
            // The view name is the last part of x:Class; for example "A.Views.MainWindow" gives
            // "MainWindow".
            string view = root.Attribute(Xaml + "Class")!.Value.Split('.')[^1];
            // Every XAML file must have a code-behind file of the same name plus .cs, otherwise
            // reading it throws.
            string codeBehind = File.ReadAllText(file + ".cs");
            // Properties of the view itself: for views bound to themselves and for ElementName bindings.
            var own = OwnProperty().Matches(codeBehind).ToDictionary(m => m.Groups[2].Value, m => FindType(m.Groups[1].Value));
            // A view that sets its own DataContext is detected by this exact text.
            bool self = codeBehind.Contains("DataContext = this", StringComparison.Ordinal);
            Type[] targets = [.. viewModels[view]];
            // Views with neither a mapping nor a self binding are skipped and not counted.
            if (targets.Length == 0 && !self)
                continue;
            checkedViews++;

            foreach (var (element, path, elementName) in Bindings(root))
            {
                // For "Items[0].Name" the first segment is "Items" and the second is "Name"; for
                // "Title" the second is null.
                string first = path.Split('.', '[')[0];
                string? second = path.Split('.').Skip(1).FirstOrDefault()?.Split('[')[0];
                // ElementName bindings and self-bound views are checked against the view's own
                // properties instead of a view model.
                if (elementName is not null || self)
                {
                    // Only ElementName bindings to the root element itself are checked; bindings
                    // to other named elements are skipped.
                    if (elementName is not null && elementName != root.Attribute(Xaml + "Name")?.Value)
                        continue;
                    // A null type means FindType could not resolve the property's type (for
                    // example string), so only the first segment is checked.
                    if (!own.TryGetValue(first, out Type? type))
                        errors.Add($"{view}: {path} ({element}) – keine Eigenschaft der View");
                    else if (type is not null && second is not null && !HasProperty(type, second))
                        errors.Add($"{view}: {path} ({element}) – {type.Name} hat kein {second}");
                    continue;
                }
                // Adds one error for each mapped view model that lacks the first segment.
                errors.AddRange(targets.Where(t => !HasProperty(t, first)).Select(t => $"{view}: {path} ({element}) – {t.Name} hat kein {first}"));
            }
        }

        // Requires more than 30 checked views, so a wrong src path or broken mappings cannot pass
        // with nothing checked.
        Assert.True(checkedViews > 30, $"nur {checkedViews} Views geprüft");
        Assert.True(errors.Count == 0, string.Join(Environment.NewLine, errors));
    }

    [Fact]
    public void RibbonTargetsAreViewModelsWithAPage()
    {
        string pageService = File.ReadAllText(Path.Combine(s_src, "Services", "PageService.cs"));
        // The set holds the view-model names (group 1) that PageService registers.
        HashSet<string> pages = [.. Pair().Matches(pageService).Select(m => m.Groups[1].Value)];
        XElement main = XElement.Load(Path.Combine(s_src, "Views", "MainWindow.xaml"));

        // Values of the attached property NavigationHelper.NavigateTo on any element of the main
        // window; they must be full type names.
        string[] targets = [.. main.Descendants().Attributes().Where(a => a.Name.LocalName == "NavigationHelper.NavigateTo").Select(a => a.Value)];

        Assert.NotEmpty(targets);
        Assert.All(targets, target =>
        {
            // Assembly.GetType needs the namespace-qualified name and returns null when the type
            // is missing.
            Type? type = s_untisTool.GetType(target);
            Assert.True(type is not null, $"{target} ist kein Typ in 013");
            Assert.Contains(type!.Name, pages);
        });
    }

    [Fact]
    public void EveryWindowAskedForIsRegistered()
    {
        // Added by hand because a generic type's Name carries a backtick and arity, while
        // ShowWindow's capture stops at the '<'.
        HashSet<string> registered = [.. Registrations().Select(r => r.ViewModel.Name), "UntisCustomViewModel"];
        // The module's sources sit two levels up from the WPF src folder.
        string module = Path.Combine(s_src, "..", "..", "ZALVOTRO.UntisTool", "src");

        string[] asked = [.. Directory.EnumerateFiles(module, "*.cs", SearchOption.AllDirectories)
            .SelectMany(file => ShowWindow().Matches(File.ReadAllText(file)).Select(m => m.Groups[1].Value))
            .Distinct()];

        Assert.NotEmpty(asked);
        Assert.All(asked, viewModel => Assert.Contains(viewModel, registered));
    }

    /// <summary>
    /// The XAML language namespace, used for the x:Class and x:Name attributes.
    /// </summary>
    private static readonly XNamespace Xaml = "http://schemas.microsoft.com/winfx/2006/xaml";

    /// <summary>Pairs (view, view model) from PageService and App.xaml.cs.</summary>
    private static IEnumerable<(string View, Type ViewModel)> Registrations()
    {
        // Both files are joined so that a single regex pass finds page and window registrations.
        string text = File.ReadAllText(Path.Combine(s_src, "Services", "PageService.cs"))
            + File.ReadAllText(Path.Combine(s_src, "App.xaml.cs"));
        foreach (Match match in Pair().Matches(text))
        {
            Type? viewModel = FindType(match.Groups[1].Value);
            // An unresolved view-model name fails the assertion while the results are being
            // enumerated.
            Assert.True(viewModel is not null, $"{match.Groups[1].Value} ist in 013 unbekannt");
            // For "Configure<HomeViewModel, HomePage>", group 1 is the view model and group 2 the
            // view, returned as (HomePage, HomeViewModel).
            yield return (match.Groups[2].Value, viewModel!);
        }
    }

    /// <summary>
    /// Each {Binding} outside templates, styles, context menus and grid columns (their DataContext is
    /// an item or set elsewhere) and without its own Source/RelativeSource.
    /// </summary>
    private static IEnumerable<(string Element, string Path, string? ElementName)> Bindings(XElement root)
    {
        // The DataContext inside these elements and inside any element whose name ends in Column
        // is not the view model, so their bindings are not checked.
        string[] skipped = ["DataTemplate", "ControlTemplate", "Style", "ContextMenu"];
        foreach (XAttribute attribute in root.DescendantsAndSelf().Attributes())
        {
            // For "{Binding Path=Name, Mode=TwoWay}" group 1 is "Path=Name, Mode=TwoWay"; a value
            // that does not end in '}' does not match.
            Match match = Binding().Match(attribute.Value);
            if (!match.Success || attribute.Parent!.AncestorsAndSelf().Any(e => skipped.Contains(e.Name.LocalName) || e.Name.LocalName.EndsWith("Column", StringComparison.Ordinal)))
                continue;
            string[] parts = Arguments(match.Groups[1].Value);
            if (parts.Any(p => p.StartsWith("RelativeSource=", StringComparison.Ordinal) || p.StartsWith("Source=", StringComparison.Ordinal)))
                continue;
            // The path is the first argument, without any "Path=" prefix, that is non-empty and
            // has no '='. So "Path=Name, Mode=TwoWay" gives "Name", while a bare {Binding} gives
            // [""] and is skipped.
            string? path = parts.Select(p => p.StartsWith("Path=", StringComparison.Ordinal) ? p[5..] : p).FirstOrDefault(p => p.Length > 0 && !p.Contains('='));
            if (path is null)
                continue;
            // [12..] removes the 12 characters of "ElementName=".
            string? elementName = parts.FirstOrDefault(p => p.StartsWith("ElementName=", StringComparison.Ordinal))?[12..];
            // Labels the error with element and attribute, for example "TextBlock.Text".
            yield return ($"{attribute.Parent.Name.LocalName}.{attribute.Name.LocalName}", path, elementName);
        }
    }

    /// <summary>Splits the binding's arguments at the commas outside nested braces.</summary>
    private static string[] Arguments(string text)
    {
        List<string> parts = [];
        // depth counts open braces, so a comma inside a nested markup extension does not split the
        // text.
        int depth = 0, start = 0;
        for (int i = 0; i < text.Length; i++)
        {
            depth += text[i] == '{' ? 1 : text[i] == '}' ? -1 : 0;
            if (text[i] == ',' && depth == 0)
            {
                parts.Add(text[start..i].Trim());
                start = i + 1;
            }
        }
        // The remainder is added after the loop, so "A, Converter={X Y, Z}" gives ["A",
        // "Converter={X Y, Z}"] and empty text gives [""].
        parts.Add(text[start..].Trim());
        return [.. parts];
    }

    /// <summary>
    /// Static and inherited properties count as well; GetProperty throws AmbiguousMatchException
    /// when more than one property of that name matches.
    /// </summary>
    private static bool HasProperty(Type type, string name)
        => type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy) is not null;

    /// <summary>Finds a type by its short name in ZALVOTRO.UntisTool and the ZALVOTRO assemblies it references.</summary>
    private static Type? FindType(string name)
    {
        // Removes a nullable marker, so "Item?" is looked up as "Item".
        name = name.TrimEnd('?');
        // The UntisTool assembly comes first, so its type wins over a same-named type elsewhere;
        // IsPublic excludes nested and non-public types.
        return s_untisTool.GetReferencedAssemblies()
            .Where(a => a.Name!.StartsWith("ZALVOTRO", StringComparison.Ordinal))
            .Select(Assembly.Load)
            .Prepend(s_untisTool)
            .SelectMany(a => a.GetTypes())
            .FirstOrDefault(t => t.Name == name && t.IsPublic);
    }

    private static string FindSource()
    {
        // Walks up from the test output directory until a parent contains the WPF project's src
        // folder.
        for (DirectoryInfo? dir = new(AppContext.BaseDirectory); dir is not null; dir = dir.Parent)
        {
            string candidate = Path.Combine(dir.FullName, "ZALVOTRO.UntisTool.WPF", "src");
            if (Directory.Exists(candidate))
                return candidate;
        }
        throw new DirectoryNotFoundException("ZALVOTRO.UntisTool.WPF/src nicht gefunden");
    }

    /// <summary>
    /// Singleline lets the captured arguments span line breaks inside an attribute value.
    /// </summary>
    [GeneratedRegex(@"\{Binding\s*(.*)\}\s*$", RegexOptions.Singleline)]
    private static partial Regex Binding();

    /// <summary>Configure&lt;VM, Page&gt;, IView&lt;VM&gt;, View, AddWindow&lt;VM, Window&gt;, Register&lt;VM, Window&gt;.</summary>
    [GeneratedRegex(@"(?:Configure|AddWindow|Register|IView)<(\w+)>?,\s*(\w+)>")]
    private static partial Regex Pair();

    /// <summary>
    /// Captures the name before any '&lt;' or '&gt;', so
    /// ShowWindow&lt;UntisCustomViewModel&lt;X&gt;&gt; gives "UntisCustomViewModel".
    /// </summary>
    [GeneratedRegex(@"ShowWindow<(\w+)")]
    private static partial Regex ShowWindow();

    /// <summary>
    /// Matches auto-properties and expression-bodied properties: "public string Title { get; set;
    /// }" gives ("string", "Title"), and FindType returns null for "string".
    /// </summary>
    [GeneratedRegex(@"public\s+(?:static\s+)?([\w.?]+(?:<[^>]*>)?\??)\s+(\w+)\s*(?:\{\s*get|=>)")]
    private static partial Regex OwnProperty();
}
