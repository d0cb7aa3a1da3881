/*
 * Declares a void delegate named Callback that takes one argument of type T.
 */
using UnityEngine;

public delegate void Callback <T> (T arg1);
