/*
 * An attribute that takes a type and stores nothing. It only marks methods.
 */
using System;
using UnityEngine;

public sealed class MonoPInvokeCallbackAttribute : Attribute
{
	public MonoPInvokeCallbackAttribute(Type type)
	{
	}
}
