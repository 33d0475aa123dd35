// Stand-in for Volo.Abp.Data: extra properties and data filters (held for the current async flow).
using System.Collections.Immutable;
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.Data
{
    public class ExtraPropertyDictionary : Dictionary<string, object>
    {
    }

    public interface IHasExtraProperties
    {
        ExtraPropertyDictionary ExtraProperties { get; }
    }

    public static class HasExtraPropertiesExtensions
    {
        public static TSource SetProperty<TSource>(this TSource source, string name, object value)
            where TSource : IHasExtraProperties
        {
            source.ExtraProperties[name] = value;
            return source;
        }

        public static TProperty GetProperty<TProperty>(this IHasExtraProperties source, string name, TProperty defaultValue = default)
        {
            return source.ExtraProperties.TryGetValue(name, out var value) && value != null
                ? (TProperty)Convert.ChangeType(value.ToString(), typeof(TProperty))
                : defaultValue;
        }
    }

    public interface IDataFilter
    {
        IDisposable Enable<TFilter>() where TFilter : class;
        IDisposable Disable<TFilter>() where TFilter : class;
        bool IsEnabled<TFilter>() where TFilter : class;
    }

    public class DataFilter : IDataFilter, ISingletonDependency
    {
        private static readonly AsyncLocal<ImmutableHashSet<Type>> Disabled = new();

        public IDisposable Enable<TFilter>() where TFilter : class => Set(typeof(TFilter), false);

        public IDisposable Disable<TFilter>() where TFilter : class => Set(typeof(TFilter), true);

        public bool IsEnabled<TFilter>() where TFilter : class => Disabled.Value == null || !Disabled.Value.Contains(typeof(TFilter));

        private static IDisposable Set(Type filter, bool disabled)
        {
            var parent = Disabled.Value ?? ImmutableHashSet<Type>.Empty;
            Disabled.Value = disabled ? parent.Add(filter) : parent.Remove(filter);
            return new DisposeAction(() => Disabled.Value = parent);
        }
    }
}
