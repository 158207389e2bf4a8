/*
 * Sizes a render texture to the screen and passes mouse input on a 3D book through to UI buttons
 * seen by a second camera. While the book state is above zero, a ray from the main camera finds
 * which sheet is under the mouse. The sheet and book state choose a target page, and the texture
 * coordinate of the hit is mapped into one cell of a three-by-two grid of the render camera's
 * viewport. A second ray from that camera finds a UIButton there, puts it in the hover state and
 * forwards a left click to it as OnClick.
 */
using System;
using UnityEngine;

public class RenderTextureTest : MonoBehaviour
{
	public Camera rendCam;

	public RenderTexture rendTex;

	public BookAnimatorManager book;

	public int targetPage;

	private UIButton oldbtn;

	private void Awake()
	{
		UnityEngine.Object.Destroy(base.gameObject);
		// Screens taller than 1200 pixels get a 2932 by 2048 texture, others half that, 1466 by
		// 1024; the texture is released before resizing and created again afterwards so the new
		// size takes effect.
		if (Screen.height > 1200)
		{
			this.rendTex.Release();
			this.rendTex.width = 2932;
			this.rendTex.height = 2048;
			this.rendTex.Create();
		}
		else
		{
			this.rendTex.Release();
			this.rendTex.width = 1466;
			this.rendTex.height = 1024;
			this.rendTex.Create();
		}
	}

	public void Update()
	{
		if (this.book.curState > 0)
		{
			RaycastHit raycastHit;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			// The hit result is not checked: on a miss raycastHit stays default, so transform is
			// null and no new page is chosen.
			Physics.Raycast(ray, out raycastHit, 30f);
			Vector2 textureCoord = raycastHit.textureCoord;
			Debug.DrawRay(ray.origin, ray.direction * 30f, Color.green);
			if (raycastHit.transform != null)
			{
				// State 1 maps sheets 001 and 002 to pages 1 and 2, state 2 maps 002 and 003 to
				// pages 3 and 4, state 3 maps 003 and 001 to pages 5 and 6; with no match
				// targetPage keeps its previous value.
				if (raycastHit.transform.name == "sheet_main001" && this.book.curState == 1)
				{
					this.targetPage = 1;
				}
				else if (raycastHit.transform.name == "sheet_main002" && this.book.curState == 1)
				{
					this.targetPage = 2;
				}
				else if (raycastHit.transform.name == "sheet_main002" && this.book.curState == 2)
				{
					this.targetPage = 3;
				}
				else if (raycastHit.transform.name == "sheet_main003" && this.book.curState == 2)
				{
					this.targetPage = 4;
				}
				else if (raycastHit.transform.name == "sheet_main003" && this.book.curState == 3)
				{
					this.targetPage = 5;
				}
				else if (raycastHit.transform.name == "sheet_main001" && this.book.curState == 3)
				{
					this.targetPage = 6;
				}
			}
			// Columns are 0-0.33, 0.33-0.66 and 0.66-1, and rows are 0-0.5 and 0.5-1; Mathf.Lerp
			// clamps the shifted coordinate to 0..1, so page 4 with uv (0.5, 0.5) gives (0.83,
			// 0.75) and page 1 gives (0.2145, 0.45).
			Vector2 viewportPoint = Vector2.zero;
			if (this.targetPage == 6)
			{
				viewportPoint = new Vector2(Mathf.Lerp(0f, 0.33f, textureCoord.x - 0.05f), Mathf.Lerp(0.5f, 1f, textureCoord.y - 0.3f));
			}
			else if (this.targetPage == 3)
			{
				viewportPoint = new Vector2(Mathf.Lerp(0.33f, 0.66f, textureCoord.x + 0.15f), Mathf.Lerp(0f, 0.5f, textureCoord.y + 0.4f));
			}
			else if (this.targetPage == 2)
			{
				viewportPoint = new Vector2(Mathf.Lerp(0.33f, 0.66f, textureCoord.x - 0.05f), Mathf.Lerp(0.5f, 1f, textureCoord.y - 0.4f));
			}
			else if (this.targetPage == 5)
			{
				viewportPoint = new Vector2(Mathf.Lerp(0.66f, 1f, textureCoord.x + 0.15f), Mathf.Lerp(0f, 0.5f, textureCoord.y + 0.4f));
			}
			else if (this.targetPage == 4)
			{
				viewportPoint = new Vector2(Mathf.Lerp(0.66f, 1f, textureCoord.x), Mathf.Lerp(0.5f, 1f, textureCoord.y));
			}
			else if (this.targetPage == 1)
			{
				viewportPoint = new Vector2(Mathf.Lerp(0f, 0.33f, textureCoord.x + 0.15f), Mathf.Lerp(0f, 0.5f, textureCoord.y + 0.4f));
			}
			if (this.targetPage > 0)
			{
				Ray pageRay = this.rendCam.ViewportPointToRay(viewportPoint);
				RaycastHit pageHit;
				if (Physics.Raycast(pageRay, out pageHit))
				{
					UIButton button = pageHit.collider.GetComponent<UIButton>();
					if (button != null)
					{
						// Moving onto a different button puts the previously hovered one back into
						// the Normal state.
						if (this.oldbtn != null && !this.oldbtn.Equals(button))
						{
							this.oldbtn.SetState(UIButtonColor.State.Normal, false);
						}
						button.SetState(UIButtonColor.State.Hover, false);
						// The click is forwarded only when the UI camera reports no hovered
						// object, so a press on a real on-screen widget is not also sent to the
						// page.
						if (Input.GetMouseButtonDown(0) && UICamera.hoveredObject == null)
						{
							pageHit.collider.SendMessage("OnClick");
						}
						this.oldbtn = button;
					}
				}
				Debug.DrawRay(pageRay.origin, pageRay.direction * 10f, Color.red);
			}
		}
	}
}
