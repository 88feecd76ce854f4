// Stand-in for the Java runtime types of the Android SDK (Java.Lang, Java.Util, Java.Interop): plain objects and boxed values.
using System;

namespace Java.Interop {
	public interface IJavaPeerable : IDisposable {
	}
}

namespace Java.Lang {
	public class Object : Java.Interop.IJavaPeerable {
		// There is no Java peer behind a host object, so there is nothing to release.
		public void Dispose() {
		}
	}
	public interface IRunnable {
		void Run();
	}
	public class Runnable : Object, IRunnable {
		readonly Action action;
		public Runnable(Action action) {
			this.action = action;
		}
		public void Run() {
			action?.Invoke();
		}
	}
	public sealed class Boolean : Object {
		public Boolean(bool value) {
			Value = value;
		}
		public bool Value { get; }
		public override string ToString() => Value ? "true" : "false";
	}
	public sealed class Integer : Object {
		public Integer(int value) {
			Value = value;
		}
		public int Value { get; }
		public override string ToString() => Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}
	public sealed class String : Object {
		readonly string value;
		public String(string value) {
			this.value = value;
		}
		public override string ToString() => value;
	}
}

namespace Java.Util {
	public class Date : Java.Lang.Object {
		public Date(long time) {
			Time = time;
		}
		public long Time { get; }
	}
	public class TimeZone : Java.Lang.Object {
		readonly TimeZoneInfo info;
		TimeZone(TimeZoneInfo info) {
			this.info = info;
		}
		public static TimeZone Default => new TimeZone(TimeZoneInfo.Local);
		public int GetOffset(long date) {
			return (int)info.GetUtcOffset(DateTimeOffset.FromUnixTimeMilliseconds(date)).TotalMilliseconds;
		}
	}
}
