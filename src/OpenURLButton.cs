/*
 * Button that stores label text, a URL path and a callback name. On click it sends CallMethod to
 * Target with this GameObject, and the receiver reads the rest.
 */
using UnityEngine;

/// <summary>
/// Guarantees the lazy GetComponent in the Tween property finds a Tween.
/// </summary>
[RequireComponent( typeof( Tween ) )]
public class OpenURLButton : MonoBehaviour
{
	public UILabel m_label;

	private Tween m_tween;

	// ボタンが押されたときに呼ばれる関数
	private GameObject m_target;

	// ボタン内のテキスト
	private string m_labelText;

	private string m_openUrlPath;

	private string m_callMethod;

	public Tween Tween
	{
		get
		{
			if( m_tween == null )
			{
				m_tween = GetComponent<Tween>();
			}
			return m_tween;
		}
	}

	public GameObject Target
	{
		get{ return m_target; }
		set{ m_target = value; }
	}

	public string Label
	{
		get
		{
			return m_labelText;
		}
		set
		{
			m_labelText = value;
			// The text is stored even without a label, so Label still returns it.
			if( m_label )
			{
				m_label.text = m_labelText;
			}
		}
	}

	public string URLPath
	{
		get{ return m_openUrlPath; }
		set { m_openUrlPath = value; }
	}

	public string CallMethod
	{
		get{ return m_callMethod; }
		set{ m_callMethod = value; }
	}

	void OnClickOpenURLButton()
	{
		// Target and CallMethod must be set before the first click.
		m_target.SendMessage( m_callMethod, gameObject );
	}
}
