namespace ZALRELIN.Device
{
    /// <summary>
    /// Where an item stands against the phone. Callers use several spellings of the same state;
    /// they share one value.
    /// </summary>
    public enum DataItemState
    {
        /// <summary>Read from the phone and unchanged since.</summary>
        Normal = 0,
        Fine = Normal,
        Existed = Normal,
        Loaded = Normal,
        Sync = Normal,
        Working = Normal,

        /// <summary>Created here, not yet saved to the phone.</summary>
        New = 1,
        Added = New,
        Insert = New,
        Created = New,
        IsNew = New,

        /// <summary>Changed here, not yet saved.</summary>
        Modified = 2,
        Update = Modified,
        Edited = Modified,
        IsChanged = Modified,

        /// <summary>Deleted here; the next save removes it from the phone and its list.</summary>
        Deleted = 3,
        Removed = Deleted,

        NotLoaded = 4,
        Loading = 5,
        /// <summary>A state the contact editor skips on save (with Modified); nothing sets it, so a loaded field is saved.</summary>
        Unchanged = 6,
        Deleting = 7,
        Failed = 8,

        /// <summary>A new item dropped before it was saved; in no list.</summary>
        Reference = 9
    }
}
