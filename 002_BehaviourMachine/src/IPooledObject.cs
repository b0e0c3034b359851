/// <summary>
/// An object that GameObjectPool tells when it creates it, so it can keep its pool.
/// </summary>
public interface IPooledObject
{
	void OnInstantiate(GameObjectPool pool);
}
