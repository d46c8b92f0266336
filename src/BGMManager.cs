/*
 * Keeps one background music object alive across scene loads and plays or stops its AudioSource on
 * request; the static flag makes every instance after the first destroy itself.
 */
using UnityEngine;

public class BGMManager : MonoBehaviour {

	/// <summary>
	/// ゲーム起動中にずっと残るインスタンスです。
	/// </summary>
	void Start() 
	{
		// シーンを跨いで存在するので、同じSEを持ったインスタンスが複数できてしまいます。
		// インスタンス数を見て、オーバーしていれば自分をDestroyする必要があります。

		// DestroyしてもこのGameObjectは破棄されないようにします。
		DontDestroyOnLoad(this);
		if ( destroyFlag )
		{
			// インスタンス数がオーバーしていれば自身を削除する。
			Destroy(gameObject);
		}
		// 一回起動したらtrueにしておく。
		destroyFlag = true;
	}

	void Update () {
	
	}
	public void StartBgm()
		{
			GetComponent<AudioSource> ().Play ();
		}
	public void StopBgm()
		{
			GetComponent<AudioSource> ().Stop ();
		}


	/// <summary>
	/// Static, so it is shared by all instances and survives scene reloads; it stays true once the
	/// first instance has started.
	/// </summary>
	static bool destroyFlag = false;

}
