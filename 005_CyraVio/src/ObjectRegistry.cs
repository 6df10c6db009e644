/*
 * Maps names to a type plus constructor arguments and builds new instances on demand.
 * Activator.CreateInstance picks the constructor that matches the stored arguments.
 */
using System;
using System.Collections.Generic;

public class ObjectRegistry
{
	/// <summary>
	/// Registering an existing name replaces its entry. With no extra arguments, the parameterless
	/// constructor is used.
	/// </summary>
	public void Register(string name, Type type, params object[] arguments)
	{
		registrations[name] = new Registration(type, arguments);
	}

	public void Unregister(string key)
	{
        registrations.Remove(key);
    }

	public void Clear()
	{
        registrations.Clear();
    }

	/// <summary>
	/// An unknown name returns null instead of throwing. The same argument objects are passed to
	/// every instance created for a name.
	/// </summary>
	public object Create(string name)
	{
		if (IsRegistered(name))
		{
			return registrations[name].CreateInstance();
		}
		return null;
	}

	public bool IsRegistered(string name)
	{
        return registrations.ContainsKey(name);
    }

	private readonly Dictionary<string, Registration> registrations = new Dictionary<string, Registration>();

	private class Registration
	{
		private readonly Type type;

		private readonly object[] arguments;

		internal Registration(Type type, params object[] arguments)
		{
			this.type = type;
			this.arguments = arguments;
		}

		public object CreateInstance()
		{
			return Activator.CreateInstance(type, arguments);
		}
	}
}
