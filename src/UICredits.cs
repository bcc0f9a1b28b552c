/*
 * Credits screen that slides in and out and lists one UILabel per line of a text asset. Awake
 * records the off-screen position, takes the line spacing from the label prefab's scale and splits
 * the asset into lines. Start and Open build the labels under m_linesParent. Close tweens out and
 * leaves base.Close to TweenPositionCloseAtEnd when the tween ends.
 * UIMenuManager.Instance.IsUiAnimation is set on Open and cleared only after the close tween.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UICredits : UIScreen
{
	[SerializeField]
	private TextAsset m_creditsAsset;

	[SerializeField]
	private float m_tweenDuration = 0.2f;

	[SerializeField]
	private float m_heightToReset;

	[SerializeField]
	private Transform m_linesParent;

	[SerializeField]
	private UILabel m_creditsLinePrefab;

	[SerializeField]
	private UIDraggablePanel m_draggablePanel;

	[SerializeField]
	private Transform m_insideScreenPosition;

	[SerializeField]
	private GameObject m_screenBlocker;

	private string[] m_creditsText;

	private List<UILabel> m_creditsLines = new List<UILabel>();

	private float m_initHeight;

	private float m_lineHeight = 40f;

	private Vector3 m_outsideScreenPosition;

	private void Awake()
	{
		this.m_outsideScreenPosition = base.transform.localPosition;
		this.m_lineHeight = this.m_creditsLinePrefab.transform.localScale.y;
		// Splits on '\n' alone, so a '\r' from CRLF text stays at the end of each line.
		this.m_creditsText = this.m_creditsAsset.text.Split(new char[]
		{
			'\n'
		});
	}

	private void Start()
	{
		this.CreateCreditsText();
	}

	public override void Open()
	{
		if (base.gameObject.active)
		{
			return;
		}
		this.m_screenBlocker.SetActive(true);
		UIMenuManager.Instance.IsUiAnimation = true;
		base.Open();
		this.CreateCreditsText();
		// The target is 85 units below m_insideScreenPosition.
		base.StartTweenPosition(this.m_insideScreenPosition.localPosition + new Vector3(0f, -85f, 0f), this.m_tweenDuration, UITweener.Method.EaseIn, false);
	}

	public override void Hide()
	{
		base.Hide();
	}

	public override bool Close()
	{
		this.m_screenBlocker.SetActive(false);
		// Reports success at once, though the screen stays visible until the tween ends.
		base.StartTweenPosition(this.m_outsideScreenPosition, this.m_tweenDuration, UITweener.Method.EaseIn, true);
		return true;
	}

	protected override void TweenPositionCloseAtEnd()
	{
		UIMenuManager.Instance.IsUiAnimation = false;
		base.Close();
	}

	[ContextMenu("Create")]
	private void CreateCreditsText()
	{
		// Matching counts mean the labels already exist, so calling from both Start and Open adds
		// no duplicates.
		if (this.m_creditsText == null || this.m_creditsText.Length <= 0 || this.m_creditsText.Length == this.m_creditsLines.Count)
		{
			return;
		}
		for (int i = 0; i < this.m_creditsText.Length; i++)
		{
			this.CreateCreditLine(this.m_creditsText[i], i);
		}
		this.m_draggablePanel.ResetPosition();
	}

	private void CreateCreditLine(string p_text, int p_lineIndex)
	{
		UILabel line = UnityEngine.Object.Instantiate(this.m_creditsLinePrefab) as UILabel;
		line.name = "line_" + p_lineIndex;
		line.transform.parent = this.m_linesParent;
		line.transform.localPosition = -Vector3.up * this.m_lineHeight * (float)p_lineIndex - Vector3.forward;
		line.text = p_text;
		this.m_creditsLines.Add(line);
	}
}
