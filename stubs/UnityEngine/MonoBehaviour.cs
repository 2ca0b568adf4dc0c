// A stand-in for the Unity engine's MonoBehaviour, with its coroutines and repeated invokes, so
// that the game's scripts run outside Unity. It holds only the members the scripts call; the
// engine's loop in Engine.cs drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour
    {
        readonly List<(IEnumerator routine, float due)> coroutines = new List<(IEnumerator, float)>();
        readonly List<(string methodName, float due, float repeatRate)> invokes = new List<(string, float, float)>();

        public static void print(object message) {
            Console.WriteLine(message);
        }

        // Runs the routine to its first yield, then resumes it once its WaitForSeconds has passed.
        public void StartCoroutine(IEnumerator routine) {
            if (routine.MoveNext())
                coroutines.Add((routine, Engine.time + ((WaitForSeconds)routine.Current).seconds));
        }

        public void StopAllCoroutines() {
            coroutines.Clear();
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate) {
            invokes.Add((methodName, Engine.time + time, repeatRate));
        }

        public void CancelInvoke() {
            invokes.Clear();
        }

        internal void Call(string methodName) {
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }

        // Resumes the coroutines and calls the invokes that are due, in the order they were started.
        internal void RunDue() {
            foreach (var coroutine in coroutines.Where(c => c.due <= Engine.time).ToList()) {
                coroutines.Remove(coroutine);
                StartCoroutine(coroutine.routine);
            }
            foreach (var invoke in invokes.Where(i => i.due <= Engine.time).ToList()) {
                invokes[invokes.IndexOf(invoke)] = (invoke.methodName, invoke.due + invoke.repeatRate, invoke.repeatRate);
                Call(invoke.methodName);
            }
        }
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }
}
