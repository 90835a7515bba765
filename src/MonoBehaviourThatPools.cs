using UnityEngine;

/// <summary>
/// Base of every pooled object. The pool calls OnExitPool when it hands the object out and
/// OnEnterPool when it takes it back.
/// </summary>
public class MonoBehaviourThatPools : MonoBehaviour
{
	internal MonoBehaviourObjectPool ownerPool;

	public virtual void OnEnterPool (MonoBehaviourObjectPool thePool)
	{
	}

	public virtual void OnExitPool (MonoBehaviourObjectPool thePool)
	{
	}

	/// <summary>
	/// "killonpooling" destroys the object instead of keeping it for reuse.
	/// </summary>
	public virtual string poolKey ()
	{
		return name;
	}

	public void returnSelfToPool ()
	{
		if (ownerPool != null) {
			ownerPool.returnObject (gameObject);
		} else {
			ObjectFactory.instance.returnPooledObject (gameObject);
		}
	}
}
