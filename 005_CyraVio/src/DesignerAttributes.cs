/*
 * Declares three attributes that carry no data and take no arguments, so their presence is the
 * only signal; one may mark classes or methods, two only methods.
 */
using System;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
public sealed class ClassOrMethodMarkerAttribute : Attribute {
	public ClassOrMethodMarkerAttribute() {
	}
}
[AttributeUsage(AttributeTargets.Method)]
public sealed class MethodMarkerAttribute : Attribute {
	public MethodMarkerAttribute() {
	}
}
[AttributeUsage(AttributeTargets.Method)]
public sealed class MethodFlagAttribute : Attribute {
	public MethodFlagAttribute() {
	}
}
