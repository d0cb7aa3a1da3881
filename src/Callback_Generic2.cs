/*
 * Declares a void Callback delegate that takes two arguments, typed T and U.
 */
using UnityEngine;

public delegate void Callback <T, U> (T arg1, U arg2);
