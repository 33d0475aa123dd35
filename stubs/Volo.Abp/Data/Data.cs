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
    }

    public interface IDataFilter
    {
        IDisposable Disable<TFilter>() where TFilter : class;
        bool IsEnabled<TFilter>() where TFilter : class;
    }

    public class DataFilter : IDataFilter, ISingletonDependency
    {
        private static readonly AsyncLocal<ImmutableHashSet<Type>> Disabled = new();

        public IDisposable Disable<TFilter>() where TFilter : class
        {
            var parent = Disabled.Value ?? ImmutableHashSet<Type>.Empty;
            Disabled.Value = parent.Add(typeof(TFilter));
            return new DisposeAction(() => Disabled.Value = parent);
        }

        /// <summary>
        /// Every filter counts as enabled unless it is disabled in this async flow, whereas ABP
        /// also reads default states from its data filter options.
        /// </summary>
        public bool IsEnabled<TFilter>() where TFilter : class => Disabled.Value == null || !Disabled.Value.Contains(typeof(TFilter));
    }
}
