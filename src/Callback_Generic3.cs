/*
 * Declares a void Callback delegate that takes three arguments, typed T, U and V, in order.
 */
using UnityEngine;

public delegate void Callback <T, U, V> (T arg1, U arg2, V arg3);
