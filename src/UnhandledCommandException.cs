/*
 * Exception whose message names the command that no controller would handle.
 */
using System;

public class UnhandledCommandException : Exception {
	public UnhandledCommandException(string cmd) : base("No controller found to handle command '" + cmd + "'") {
	}
}
