using System.Collections.Specialized;

namespace CYBEVO.Services;

/// <summary>
/// Collection that mirrors the items of an ObservableCollection with a filter applied.
/// </summary>
public sealed class FilteredLogCollection : System.Collections.ObjectModel.ObservableCollection<LogEntry>
{
    private readonly System.Collections.ObjectModel.ObservableCollection<LogEntry> _source;
    /// <summary>
    /// By default every entry passes the filter.
    /// </summary>
    private Func<LogEntry, bool> _filter = static _ => true;

    /// <param name="source">Collection of origin. The collection keeps a subscription for its lifetime.</param>
    public FilteredLogCollection(System.Collections.ObjectModel.ObservableCollection<LogEntry> source)
    {
        _source = source;
        // The source holds a reference to this collection through the handler, so it stays alive
        // and updating until Detach is called.
        _source.CollectionChanged += OnSourceChanged;
        Rebuild();
    }

    /// <summary>Predicate that determines which items are shown. When changed, the content is recalculated.</summary>
    public Func<LogEntry, bool> Filter
    {
        get => _filter;
        set
        {
            // Null is treated as "show everything" rather than stored.
            _filter = value ?? (static _ => true);
            Rebuild();
        }
    }

    /// <summary>Releases the source subscription. After this call, the collection remains frozen.</summary>
    public void Detach()
    {
        _source.CollectionChanged -= OnSourceChanged;
    }

    private void OnSourceChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add when e.NewItems != null:
                // Insert to keep the source ordering.
                bool appendAtEnd = e.NewStartingIndex < 0 ||
                    e.NewStartingIndex + e.NewItems.Count >= _source.Count;

                // The number of source items before the insertion point that pass the filter gives
                // the matching position here. Example: for source [A, B, C] with B hidden, an
                // insert at index 2 lands at index 1.
                int visibleBefore = 0;
                if (!appendAtEnd)
                {
                    for (int i = 0; i < e.NewStartingIndex; i++)
                    {
                        if (_filter(_source[i])) visibleBefore++;
                    }
                }

                // Each insert goes at the same index, so walking the new items backwards leaves
                // the inserted ones in source order.
                foreach (var newItem in e.NewItems.OfType<LogEntry>().Reverse())
                {
                    if (!_filter(newItem)) continue;
                    if (appendAtEnd)
                        Add(newItem);
                    else
                        Insert(visibleBefore, newItem);
                }
                break;

            case NotifyCollectionChangedAction.Remove when e.OldItems != null:
                foreach (var oldItem in e.OldItems.OfType<LogEntry>())
                {
                    // Entries that were filtered out are not here, and removing them does nothing.
                    Remove(oldItem);
                }
                break;

            default:
                // Reset, Replace, Move, or items unavailable: full rebuild.
                Rebuild();
                break;
        }
    }

    private void Rebuild()
    {
        // Clear raises a Reset, and each Add raises its own notification.
        Clear();
        foreach (var entry in _source)
        {
            if (_filter(entry))
            {
                Add(entry);
            }
        }
    }
}
