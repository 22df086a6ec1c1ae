/*
 * Declares an inheritable attribute for fields that exposes a read-only string Id.
 */
using System;

namespace RotaryHeart.Lib.SerializableDictionary
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true)]
    public class IDAttribute : Attribute
    {
        private string _id;
        public string Id { get => _id; }
    }
}
