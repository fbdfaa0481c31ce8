// Stand-in for Unity's Behaviour: a component that can be enabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		private bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value)
					return;
				_enabled = value;
				if (_gameObject != null && _gameObject.activeInHierarchy)
					EnabledChanged(value);
			}
		}

		internal virtual void EnabledChanged(bool value) { }
	}
}
