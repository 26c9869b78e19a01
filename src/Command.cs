/*
 * Single-method command contract: implementers perform their action in Execute, which takes no
 * arguments.
 */
using UnityEngine;

public interface Command {
	void Execute();
}
