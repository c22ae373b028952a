using System;
using System.Collections.Generic;

using Talritra.Application.ViewModel;

namespace Brivavel.Most.DarkFlat.MessageBox
{
    /// <summary>
    /// Represents a labelled value pair, where both label and value can be bound to UI components.
    /// </summary>
    /// <typeparam name="T">The type of the value.</typeparam>
    public class LabelledValue<T> : PropertyChangedBase, IEquatable<LabelledValue<T>>
    {
        private string _label;
        private T _value;

        /// <summary>
        /// Gets or sets the label for the value.
        /// </summary>
        public string Label
        {
            get => _label;
            set => SetAndNotify(ref _label, value);
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public T Value
        {
            get => _value;
            set => SetAndNotify(ref _value, value);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LabelledValue{T}"/> class.
        /// </summary>
        /// <param name="label">The label for the value.</param>
        /// <param name="value">The value.</param>
        public LabelledValue(string label, T value)
        {
            _label = label;
            _value = value;
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="other">The object to compare with the current object.</param>
        /// <returns>True if the specified object is equal to the current object; otherwise, false.</returns>
        public bool Equals(LabelledValue<T> other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null) return false;

            // Labels compare ignoring case under the invariant culture, so "Ok" and "OK" with
            // equal values are equal.
            return Label.Equals(other.Label, StringComparison.InvariantCultureIgnoreCase) && EqualityComparer<T>.Default.Equals(Value, other.Value);
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>True if the specified object is equal to the current object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            // Null or any other type gives false through the "as" cast.
            return Equals(obj as LabelledValue<T>);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            // The label is hashed with the same ignore-case comparer as Equals, so equal objects
            // hash alike. With Label set and Value null, the hash is 17 * 23 + labelHash = 391 +
            // labelHash.
            const int prime = 23;
            const int seed = 17;

            // Overflow wraps here instead of throwing.
            unchecked
            {
                // The hash depends on Label and Value, which both have setters. Changing either
                // while the object is a dictionary key or a set member makes it unreachable there.
                int hash = seed;
                if (Label != null) hash = hash * prime + StringComparer.InvariantCultureIgnoreCase.GetHashCode(Label);
                if (Value != null) hash = hash * prime + Value.GetHashCode();
                return hash;
            }
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            // Lists that show this object display only its label.
            return Label;
        }
    }
}
