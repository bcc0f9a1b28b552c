using UnityEngine;

/// <summary>
/// Classe responsavel por controlar a foto dos friends.
/// </summary>
public class UIFriendTile : MonoBehaviour 
{
	#region SerializeFields

	[SerializeField]
	private UIMapScreen m_mapScreen;
	#endregion

	/// <summary>
	/// Vai guardar o ID do cliente.
	/// </summary>
	/// <remarks>
	/// Atualmente esse valor e utilizado apenas no estado do botão, para mandar qual foi o botão que disparou o evento.
	/// </remarks>
	private int m_id;

	/// <summary>
	/// Refenrecia para o objeto com o background da foto do cliente.
	/// </summary>
	private UISprite m_background;
	
	/// <summary>
	/// Refenrecia para o objeto com a foto do cliente.
	/// </summary>
	private UITexture m_photo;

	#region Properties

	/// <summary>
	/// Id property.
	/// </summary>
	public int Id
	{
		get
		{
			return m_id;
		}
		set
		{
			m_id = value;
		}
	}
	#endregion


	void Awake()
	{
		// Buscar os componentes de UISprite dentro do UIFriendTile.
		m_background = GetComponentInChildren<UISprite>();
		// Buscar os componentes de UITexture dentro do UIFriendTile.
		m_photo = GetComponentInChildren<UITexture>();
	}

	/// <summary>
	/// Ativa a foto do cliente.
	/// </summary>
	public void ActiveFriendPhoto(bool p_active)
	{
		// Ativa/Desativa o background do FriendTile.
		m_background.gameObject.SetActiveRecursively(p_active);
		// Ativa/Desativa a foto do FriendTile.
		m_photo.gameObject.SetActiveRecursively(p_active);
	}

	/// <summary>
	/// Set a foto do usuario.
	/// </summary>
	public void SetFriendPhoto(Texture p_friendPhoto)
	{
		// This writes into the material of the photo UITexture; a null texture clears the main
		// texture.
		m_photo.material.SetTexture("_MainTex", p_friendPhoto);
	}

	/// <summary>
	/// Sets a foto do usuario e ativa a foto.
	/// </summary>
	/// <param name="p_friendPhoto">P_friend photo.</param>
	/// <param name="p_active">Flag para active ou nao active</param>
	public void SetFriendPhoto(Texture p_friendPhoto, bool p_active)
	{
		m_photo.material.SetTexture("_MainTex", p_friendPhoto);

		ActiveFriendPhoto(p_active);
	}
}
