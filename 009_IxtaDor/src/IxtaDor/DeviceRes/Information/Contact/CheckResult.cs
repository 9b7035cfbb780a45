using System;

namespace IxtaDor.DeviceRes.Information.Contact
{
    /// <summary>
    /// How one field (name, phones or e-mails) of two contacts compares. The results of the three
    /// fields are joined with |, so the values are bit sets: a value without a match (None,
    /// the two one-side-empty values, Empty) never exceeds Empty, every value with a match does;
    /// Identical absorbs Empty, an inclusion on both sides gives Mixed, and Mixed absorbs all.
    /// </summary>
    [Flags]
    public enum CheckResult
    {
        /// <summary>Both sides have values and none match.</summary>
        None = 0,
        /// <summary>Only the left side has values.</summary>
        LeftInclusionEmpty = 1,
        /// <summary>Only the right side has values.</summary>
        RightInclusionEmpty = 2,
        /// <summary>Both sides have no value.</summary>
        Empty = LeftInclusionEmpty | RightInclusionEmpty,
        Identical = 4 | Empty,
        /// <summary>Every right value is on the left, which has more.</summary>
        LeftInclusion = 8 | Identical,
        /// <summary>Every left value is on the right, which has more.</summary>
        RightInclusion = 16 | Identical,
        /// <summary>Some values match, and each side has some the other lacks.</summary>
        Mixed = LeftInclusion | RightInclusion
    }
}
