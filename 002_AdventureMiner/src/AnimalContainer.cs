/*
 * Asset type that only holds a list of Animal references.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimalContainer : ScriptableObject
{
    public List<Animal> allAnimals;
}
