/*
 * Delegate for a property change, given the sender and the changed property's name.
 */
using System.Runtime.CompilerServices;

public delegate void SROptionsPropertyChanged(object sender, string propertyName);
