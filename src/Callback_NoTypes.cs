/*
 * Declares a parameterless void Callback, alongside the generic overloads that share its name.
 */
using UnityEngine;

public delegate void Callback();
