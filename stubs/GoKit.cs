// Stand-in for GoKit, the tween library (Go, GoTween, GoTweenConfig, GoEaseType, GoLoopType, GoUpdateType,
// GoTweenUtils, AbstractGoSplineSolver): called members only. A small working tween driver: tweens advance each
// frame by their update type, with easing, delay, iterations and loops, set their properties, call onUpdate and
// onComplete, then leave the list.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public enum GoEaseType
{
	Linear,
	SineIn, SineOut, SineInOut,
	QuadIn, QuadOut, QuadInOut,
	CubicIn, CubicOut, CubicInOut,
	QuartIn, QuartOut, QuartInOut,
	QuintIn, QuintOut, QuintInOut,
	ExpoIn, ExpoOut, ExpoInOut,
	CircIn, CircOut, CircInOut,
	ElasticIn, ElasticOut, ElasticInOut,
	BackIn, BackOut, BackInOut,
	BounceIn, BounceOut, BounceInOut
}

public enum GoLoopType { RestartFromBeginning, PingPong }

/// <summary>Which engine callback advances the tween; TimeScaleIndependentUpdate runs in Update on unscaled time, so it goes on while Time.timeScale is 0.</summary>
public enum GoUpdateType { Update, LateUpdate, FixedUpdate, TimeScaleIndependentUpdate }

/// <summary>The running tweens and the driver object that advances them.</summary>
public static class Go
{
	public static GoLoopType defaultLoopType = GoLoopType.RestartFromBeginning;

	static GoKitDriver s_Driver;
	static readonly List<AbstractGoTween> s_Tweens = new List<AbstractGoTween>();

	public static void addTween(AbstractGoTween tween)
	{
		if (tween == null)
			return;
		// A destroyed driver (e.g. after the engine was reset) is re-created, and the tweens of the old world dropped.
		if (s_Driver == null)
		{
			s_Tweens.Clear();
			GameObject go = new GameObject("GoKit");
			go.hideFlags = HideFlags.HideAndDontSave;
			UnityEngine.Object.DontDestroyOnLoad(go);
			s_Driver = go.AddComponent<GoKitDriver>();
		}
		if (!s_Tweens.Contains(tween))
			s_Tweens.Add(tween);
	}

	public static void removeTween(AbstractGoTween tween)
	{
		if (tween != null)
			s_Tweens.Remove(tween);
	}

	internal static void tick(GoUpdateType updateType, float deltaTime)
	{
		foreach (AbstractGoTween tween in s_Tweens.ToArray())
		{
			// Skips what an earlier callback of this tick removed.
			if (tween.updateType != updateType || !s_Tweens.Contains(tween))
				continue;
			if (tween.isTargetDestroyed())
				s_Tweens.Remove(tween);
			else
				tween.update(deltaTime);
		}
	}
}

/// <summary>Hidden driver on a DontDestroyOnLoad object, created by Go when the first tween is added.</summary>
internal class GoKitDriver : MonoBehaviour
{
	void Update()
	{
		Go.tick(GoUpdateType.Update, Time.deltaTime);
		Go.tick(GoUpdateType.TimeScaleIndependentUpdate, Time.unscaledDeltaTime);
	}

	void LateUpdate()
	{
		Go.tick(GoUpdateType.LateUpdate, Time.deltaTime);
	}

	void FixedUpdate()
	{
		Go.tick(GoUpdateType.FixedUpdate, Time.fixedDeltaTime);
	}
}

/// <summary>Timing of a tween: delay, duration per iteration, iterations (negative: forever), loop type, pause.</summary>
public abstract class AbstractGoTween
{
	internal float duration;
	internal float delay;
	internal int iterations;
	internal GoLoopType loopType;
	internal GoUpdateType updateType;
	internal GoEaseType easeType;
	/// <summary>Time since the tween started, delay and all iterations included.</summary>
	public float totalElapsedTime { get; protected set; }

	protected Action<AbstractGoTween> m_OnUpdate;
	protected Action<AbstractGoTween> m_OnComplete;
	bool m_Paused;
	bool m_Started;

	public void pause()
	{
		m_Paused = true;
	}

	public void play()
	{
		m_Paused = false;
	}

	internal virtual bool isTargetDestroyed()
	{
		return false;
	}

	/// <summary>Reads the start values, once the delay is over.</summary>
	protected abstract void onStart();

	/// <summary>Sets the properties at an eased ratio (0 start, 1 end; may overshoot).</summary>
	protected abstract void apply(float ratio);

	internal void update(float deltaTime)
	{
		if (m_Paused)
			return;
		totalElapsedTime += deltaTime;
		float time = totalElapsedTime - delay;
		if (time < 0f)
			return;
		if (!m_Started)
		{
			m_Started = true;
			onStart();
		}

		int nbIterations = iterations == 0 ? 1 : iterations;
		bool finished = duration <= 0f || (nbIterations > 0 && time >= duration * nbIterations);
		int iteration;
		float iterationTime;
		if (finished)
		{
			iteration = Math.Max(nbIterations, 1) - 1;
			iterationTime = duration;
		}
		else
		{
			iteration = (int)(time / duration);
			iterationTime = time - iteration * duration;
		}
		// PingPong runs every second iteration backwards.
		if (loopType == GoLoopType.PingPong && iteration % 2 == 1)
			iterationTime = duration - iterationTime;

		float ratio = duration > 0f ? GoTweenUtils.easeFunctionForType(easeType, this)(iterationTime, 0f, 1f, duration) : 1f;
		apply(ratio);
		if (m_OnUpdate != null)
			m_OnUpdate(this);

		if (finished)
		{
			Go.removeTween(this);
			if (m_OnComplete != null)
				m_OnComplete(this);
		}
	}
}

/// <summary>Tweens the properties of a config on a target object.</summary>
public class GoTween : AbstractGoTween
{
	readonly object target;

	readonly List<GoTweenProperty> m_Properties = new List<GoTweenProperty>();

	public GoTween(object target, float duration, GoTweenConfig config, Action<AbstractGoTween> onComplete = null)
	{
		this.target = target;
		this.duration = duration;
		delay = config.delay;
		iterations = config.iterations;
		loopType = config.loopType;
		updateType = config.updateType;
		easeType = config.easeType;
		m_OnUpdate = config.onUpdateAction;
		m_OnComplete = config.onCompleteAction + onComplete;
		// Own copies, so a later change of the config does not touch this tween.
		foreach (GoTweenProperty property in config.properties)
			m_Properties.Add(property.copy());
	}

	internal override bool isTargetDestroyed()
	{
		UnityEngine.Object unityObject = target as UnityEngine.Object;
		return !ReferenceEquals(unityObject, null) && unityObject == null;
	}

	protected override void onStart()
	{
		foreach (GoTweenProperty property in m_Properties)
			property.prepare(target);
	}

	protected override void apply(float ratio)
	{
		foreach (GoTweenProperty property in m_Properties)
			property.apply(target, ratio);
	}
}

/// <summary>What a tween does: its properties, ease, delay, iterations, update type and callbacks.</summary>
public class GoTweenConfig
{
	internal readonly List<GoTweenProperty> properties = new List<GoTweenProperty>();
	internal float delay;
	internal int iterations = 1;
	internal GoLoopType loopType = Go.defaultLoopType;
	internal GoUpdateType updateType = GoUpdateType.Update;
	internal GoEaseType easeType = GoEaseType.Linear;
	internal Action<AbstractGoTween> onUpdateAction;
	internal Action<AbstractGoTween> onCompleteAction;

	/// <summary>A float property or field of the target, found by name.</summary>
	public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
	{
		properties.Add(new GoFloatProperty(propertyName, endValue, isRelative));
		return this;
	}

	public GoTweenConfig position(Vector3 endValue, bool isRelative = false)
	{
		properties.Add(new GoVector3Property(GoVector3Property.Kind.Position, endValue, isRelative));
		return this;
	}

	public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false)
	{
		properties.Add(new GoVector3Property(GoVector3Property.Kind.LocalPosition, endValue, isRelative));
		return this;
	}

	/// <summary>The local scale of a Transform target.</summary>
	public GoTweenConfig scale(Vector3 endValue, bool isRelative = false)
	{
		properties.Add(new GoVector3Property(GoVector3Property.Kind.LocalScale, endValue, isRelative));
		return this;
	}

	public GoTweenConfig rotation(Quaternion endValue, bool isRelative = false)
	{
		properties.Add(new GoRotationProperty(false, endValue, isRelative));
		return this;
	}

	public GoTweenConfig localRotation(Quaternion endValue, bool isRelative = false)
	{
		properties.Add(new GoRotationProperty(true, endValue, isRelative));
		return this;
	}

	public GoTweenConfig clearProperties()
	{
		properties.Clear();
		return this;
	}

	public GoTweenConfig setEaseType(GoEaseType easeType)
	{
		this.easeType = easeType;
		return this;
	}

	public GoTweenConfig setDelay(float seconds)
	{
		delay = seconds;
		return this;
	}

	public GoTweenConfig setIterations(int iterations, GoLoopType loopType)
	{
		this.iterations = iterations;
		this.loopType = loopType;
		return this;
	}

	public GoTweenConfig setUpdateType(GoUpdateType updateType)
	{
		this.updateType = updateType;
		return this;
	}

	public GoTweenConfig onUpdate(Action<AbstractGoTween> onUpdate)
	{
		onUpdateAction += onUpdate;
		return this;
	}

	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete)
	{
		onCompleteAction += onComplete;
		return this;
	}
}

/// <summary>One tweened value: a copy per tween keeps its own start value.</summary>
internal abstract class GoTweenProperty
{
	public abstract GoTweenProperty copy();
	public abstract void prepare(object target);
	public abstract void apply(object target, float ratio);
}

internal class GoFloatProperty : GoTweenProperty
{
	readonly string m_Name;
	readonly float m_EndValue;
	readonly bool m_IsRelative;
	PropertyInfo m_Property;
	FieldInfo m_Field;
	float m_Start;
	float m_End;

	public GoFloatProperty(string name, float endValue, bool isRelative)
	{
		m_Name = name;
		m_EndValue = endValue;
		m_IsRelative = isRelative;
	}

	public override GoTweenProperty copy()
	{
		return new GoFloatProperty(m_Name, m_EndValue, m_IsRelative);
	}

	public override void prepare(object target)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (Type type = target.GetType(); type != null && m_Property == null && m_Field == null; type = type.BaseType)
		{
			m_Property = type.GetProperty(m_Name, flags);
			m_Field = type.GetField(m_Name, flags);
		}
		if (m_Property == null && m_Field == null)
			throw new ArgumentException("GoTween: no float property or field '" + m_Name + "' on " + target.GetType().Name);
		m_Start = m_Property != null ? (float)m_Property.GetValue(target) : (float)m_Field.GetValue(target);
		m_End = m_IsRelative ? m_Start + m_EndValue : m_EndValue;
	}

	public override void apply(object target, float ratio)
	{
		float value = m_Start + (m_End - m_Start) * ratio;
		if (m_Property != null)
			m_Property.SetValue(target, value);
		else
			m_Field.SetValue(target, value);
	}
}

internal class GoVector3Property : GoTweenProperty
{
	public enum Kind { Position, LocalPosition, LocalScale }

	readonly Kind m_Kind;
	readonly Vector3 m_EndValue;
	readonly bool m_IsRelative;
	Vector3 m_Start;
	Vector3 m_End;

	public GoVector3Property(Kind kind, Vector3 endValue, bool isRelative)
	{
		m_Kind = kind;
		m_EndValue = endValue;
		m_IsRelative = isRelative;
	}

	public override GoTweenProperty copy()
	{
		return new GoVector3Property(m_Kind, m_EndValue, m_IsRelative);
	}

	public override void prepare(object target)
	{
		Transform transform = (Transform)target;
		m_Start = m_Kind == Kind.Position ? transform.position : m_Kind == Kind.LocalPosition ? transform.localPosition : transform.localScale;
		m_End = m_IsRelative ? m_Start + m_EndValue : m_EndValue;
	}

	public override void apply(object target, float ratio)
	{
		Transform transform = (Transform)target;
		Vector3 value = m_Start + (m_End - m_Start) * ratio;
		if (m_Kind == Kind.Position)
			transform.position = value;
		else if (m_Kind == Kind.LocalPosition)
			transform.localPosition = value;
		else
			transform.localScale = value;
	}
}

internal class GoRotationProperty : GoTweenProperty
{
	readonly bool m_Local;
	readonly Quaternion m_EndValue;
	readonly bool m_IsRelative;
	Quaternion m_Start;
	Quaternion m_End;

	public GoRotationProperty(bool local, Quaternion endValue, bool isRelative)
	{
		m_Local = local;
		m_EndValue = endValue;
		m_IsRelative = isRelative;
	}

	public override GoTweenProperty copy()
	{
		return new GoRotationProperty(m_Local, m_EndValue, m_IsRelative);
	}

	public override void prepare(object target)
	{
		Transform transform = (Transform)target;
		m_Start = m_Local ? transform.localRotation : transform.rotation;
		m_End = m_IsRelative ? m_Start * m_EndValue : m_EndValue;
	}

	public override void apply(object target, float ratio)
	{
		Transform transform = (Transform)target;
		Quaternion value = Quaternion.SlerpUnclamped(m_Start, m_End, ratio);
		if (m_Local)
			transform.localRotation = value;
		else
			transform.rotation = value;
	}
}

/// <summary>Robert Penner's easing equations: f(t, b, c, d) gives the value at time t of a change c from b over duration d.</summary>
public static class GoTweenUtils
{
	/// <summary>The ease function of a type; the tween argument (may be null) is not needed by these curves.</summary>
	public static Func<float, float, float, float, float> easeFunctionForType(GoEaseType easeType, AbstractGoTween tween)
	{
		// The tween argument is ignored because this switch has no ease type that reads anything
		// from the tween. In GoKit itself, GoEaseType also has an AnimationCurve member, and for
		// that type easeFunctionForType evaluates the AnimationCurve set on the tween.
		switch (easeType)
		{
			case GoEaseType.SineIn: return (t, b, c, d) => -c * Mathf.Cos(t / d * (Mathf.PI / 2f)) + c + b;
			case GoEaseType.SineOut: return (t, b, c, d) => c * Mathf.Sin(t / d * (Mathf.PI / 2f)) + b;
			case GoEaseType.SineInOut: return (t, b, c, d) => -c / 2f * (Mathf.Cos(Mathf.PI * t / d) - 1f) + b;
			case GoEaseType.QuadIn: return (t, b, c, d) => { t /= d; return c * t * t + b; };
			case GoEaseType.QuadOut: return (t, b, c, d) => { t /= d; return -c * t * (t - 2f) + b; };
			case GoEaseType.QuadInOut: return (t, b, c, d) => { t /= d / 2f; if (t < 1f) return c / 2f * t * t + b; t -= 1f; return -c / 2f * (t * (t - 2f) - 1f) + b; };
			case GoEaseType.CubicIn: return (t, b, c, d) => { t /= d; return c * t * t * t + b; };
			case GoEaseType.CubicOut: return (t, b, c, d) => { t = t / d - 1f; return c * (t * t * t + 1f) + b; };
			case GoEaseType.CubicInOut: return (t, b, c, d) => { t /= d / 2f; if (t < 1f) return c / 2f * t * t * t + b; t -= 2f; return c / 2f * (t * t * t + 2f) + b; };
			case GoEaseType.QuartIn: return (t, b, c, d) => { t /= d; return c * t * t * t * t + b; };
			case GoEaseType.QuartOut: return (t, b, c, d) => { t = t / d - 1f; return -c * (t * t * t * t - 1f) + b; };
			case GoEaseType.QuartInOut: return (t, b, c, d) => { t /= d / 2f; if (t < 1f) return c / 2f * t * t * t * t + b; t -= 2f; return -c / 2f * (t * t * t * t - 2f) + b; };
			case GoEaseType.QuintIn: return (t, b, c, d) => { t /= d; return c * t * t * t * t * t + b; };
			case GoEaseType.QuintOut: return (t, b, c, d) => { t = t / d - 1f; return c * (t * t * t * t * t + 1f) + b; };
			case GoEaseType.QuintInOut: return (t, b, c, d) => { t /= d / 2f; if (t < 1f) return c / 2f * t * t * t * t * t + b; t -= 2f; return c / 2f * (t * t * t * t * t + 2f) + b; };
			case GoEaseType.ExpoIn: return (t, b, c, d) => t == 0f ? b : c * Mathf.Pow(2f, 10f * (t / d - 1f)) + b;
			case GoEaseType.ExpoOut: return (t, b, c, d) => t == d ? b + c : c * (-Mathf.Pow(2f, -10f * t / d) + 1f) + b;
			case GoEaseType.ExpoInOut:
				return (t, b, c, d) =>
				{
					if (t == 0f) return b;
					if (t == d) return b + c;
					t /= d / 2f;
					if (t < 1f) return c / 2f * Mathf.Pow(2f, 10f * (t - 1f)) + b;
					return c / 2f * (-Mathf.Pow(2f, -10f * (t - 1f)) + 2f) + b;
				};
			case GoEaseType.CircIn: return (t, b, c, d) => { t /= d; return -c * (Mathf.Sqrt(1f - t * t) - 1f) + b; };
			case GoEaseType.CircOut: return (t, b, c, d) => { t = t / d - 1f; return c * Mathf.Sqrt(1f - t * t) + b; };
			case GoEaseType.CircInOut: return (t, b, c, d) => { t /= d / 2f; if (t < 1f) return -c / 2f * (Mathf.Sqrt(1f - t * t) - 1f) + b; t -= 2f; return c / 2f * (Mathf.Sqrt(1f - t * t) + 1f) + b; };
			case GoEaseType.ElasticIn:
				return (t, b, c, d) =>
				{
					if (t == 0f) return b;
					t /= d;
					if (t == 1f) return b + c;
					float p = d * 0.3f, s = p / 4f;
					t -= 1f;
					return -(c * Mathf.Pow(2f, 10f * t) * Mathf.Sin((t * d - s) * (2f * Mathf.PI) / p)) + b;
				};
			case GoEaseType.ElasticOut:
				return (t, b, c, d) =>
				{
					if (t == 0f) return b;
					t /= d;
					if (t == 1f) return b + c;
					float p = d * 0.3f, s = p / 4f;
					return c * Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * d - s) * (2f * Mathf.PI) / p) + c + b;
				};
			case GoEaseType.ElasticInOut:
				return (t, b, c, d) =>
				{
					if (t == 0f) return b;
					t /= d / 2f;
					if (t == 2f) return b + c;
					float p = d * (0.3f * 1.5f), s = p / 4f;
					t -= 1f;
					if (t < 0f) return -0.5f * (c * Mathf.Pow(2f, 10f * t) * Mathf.Sin((t * d - s) * (2f * Mathf.PI) / p)) + b;
					return c * Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * d - s) * (2f * Mathf.PI) / p) * 0.5f + c + b;
				};
			case GoEaseType.BackIn: return (t, b, c, d) => { const float s = 1.70158f; t /= d; return c * t * t * ((s + 1f) * t - s) + b; };
			case GoEaseType.BackOut: return (t, b, c, d) => { const float s = 1.70158f; t = t / d - 1f; return c * (t * t * ((s + 1f) * t + s) + 1f) + b; };
			case GoEaseType.BackInOut:
				return (t, b, c, d) =>
				{
					const float s = 1.70158f * 1.525f;
					t /= d / 2f;
					if (t < 1f) return c / 2f * (t * t * ((s + 1f) * t - s)) + b;
					t -= 2f;
					return c / 2f * (t * t * ((s + 1f) * t + s) + 2f) + b;
				};
			case GoEaseType.BounceIn: return BounceIn;
			case GoEaseType.BounceOut: return BounceOut;
			case GoEaseType.BounceInOut: return (t, b, c, d) => t < d / 2f ? BounceIn(t * 2f, 0f, c, d) * 0.5f + b : BounceOut(t * 2f - d, 0f, c, d) * 0.5f + c * 0.5f + b;
			default: return (t, b, c, d) => c * t / d + b;
		}
	}

	static float BounceOut(float t, float b, float c, float d)
	{
		t /= d;
		if (t < 1f / 2.75f)
			return c * (7.5625f * t * t) + b;
		if (t < 2f / 2.75f)
		{
			t -= 1.5f / 2.75f;
			return c * (7.5625f * t * t + 0.75f) + b;
		}
		if (t < 2.5f / 2.75f)
		{
			t -= 2.25f / 2.75f;
			return c * (7.5625f * t * t + 0.9375f) + b;
		}
		t -= 2.625f / 2.75f;
		return c * (7.5625f * t * t + 0.984375f) + b;
	}

	static float BounceIn(float t, float b, float c, float d)
	{
		return c - BounceOut(d - t, 0f, c, d) + b;
	}
}

/// <summary>Base of the spline solvers: the nodes, a point at t in 0..1, closing the path, gizmos.</summary>
public abstract class AbstractGoSplineSolver
{
	protected List<Vector3> _nodes;

	public abstract void closePath();

	public abstract Vector3 getPoint(float t);

	public virtual void drawGizmos()
	{
	}
}
