/*
 * Shows a non-negative integer as a row of digit sprites, one UISpriteAnimation per digit with the
 * digit's value as its frame. init uses NumTrans both as the first digit and as the clone
 * template, and stores each frame's sprite width scaled by NumWidthRate. setNum grows or shrinks
 * the clone list to the number's digit count. refreshNum then sets each frame, and resetAlign lays
 * the digits out left, centred or right of NumTrans's starting position. Digit i of the decimal
 * string is drawn by nums[i].
 */
using UnityEngine;
using System.Collections.Generic;
public class AnimNum : MonoBehaviour {
	public Transform NumTrans;
	public enum ALIGN_TYPE { LEFT,CENTER,RIGHT}
	public ALIGN_TYPE AlignType;
	protected Transform parent;
	private int numValue;
	private float[] numsWidth;
	/// <summary>
	/// nums[0] is NumTrans's own animation. The remaining entries are clones placed under the same
	/// parent.
	/// </summary>
	private List< UISpriteAnimation > nums = new List<UISpriteAnimation>();
	private float initX;
	private float initY;
	public float NumWidthRate = 0.275f;
	void Awake(){
		init();
		this.enabled = false;
	}
	void init(){
		// Runs only once. If the template has no frames, numsWidth stays null and setNum retries
		// init on each call.
		if(numsWidth == null && NumTrans!=null){
			parent = NumTrans.parent;
			initX = NumTrans.localPosition.x;
			initY = NumTrans.localPosition.y;
			UISpriteAnimation ani = NumTrans.GetComponent<UISpriteAnimation>();
			ani.RebuildSpriteList();
			int numCount = ani.frames;
			if(numCount <= 0)
				return ;
			ani.currentFrame = numCount - 1;
			nums.Add( ani );
			numsWidth = new float[numCount];
			for(int i = 0;i < numCount;i++){
				ani.gotoAndStop(i);
				// resetAlign adds the entries of both neighbours to get the distance between
				// centres, so each entry acts as a half spacing. Two frames 40 wide give 11 + 11 =
				// 22 units between centres.
				numsWidth[i] = ani.gameObject.GetComponent<UISprite>().GetAtlasSprite().inner.width*NumWidthRate;
			}
			ani.gotoAndStop(0);
		}
	}

	public void setNum(int numValue){
		if( numsWidth == null && NumTrans!=null ){
			init();
		}
		// Negative values are ignored and the display stays as it was.
		if(numValue < 0)
			return ;
		this.numValue = numValue;
		int nowCount = nums.Count;
		// Needed digit count, taken from the decimal string: 1205 needs 4 sprites.
		int newCount = numValue.ToString().Length;
		if(newCount > nowCount){
			for(;nowCount<newCount;nowCount++){
				nums.Add(  getNumAnim() );
			}
		}else if(newCount < nowCount){
			UISpriteAnimation ani = null;
			// Destroys the surplus sprites from the end and nulls their slots. The backward pass
			// then removes the nulls so indices stay dense. Every non-negative number has at least
			// one digit, so nums[0] survives.
			for(;newCount<nowCount;newCount++){
				ani = nums[newCount];
				if(ani != null){
					nums[newCount] = null;
					Destroy(ani.gameObject);
				}
			}
			nowCount = nums.Count - 1;
			for(;nowCount >= 0;nowCount--){
				if(nums[nowCount] == null){
					nums.RemoveAt(nowCount);
				}
			}
		}	
		refreshNum();
	}
	UISpriteAnimation getNumAnim(){
		UISpriteAnimation ani = null;
		// Clone of NumTrans under the same parent. It sits at the local origin until resetAlign
		// places it.
		ani = ((Transform)GameObject.Instantiate(NumTrans)).GetComponent<UISpriteAnimation>();
		Transform trans = ani.transform;
		trans.parent = parent;
		trans.GetComponent<UISprite>().MakePixelPerfect();
		ani.RebuildSpriteList();
		ani.gotoAndStop(1);
		trans.localPosition = Vector3.zero;
		return ani;
	}
	void refreshNum(){
		char[] numChars = numValue.ToString().ToCharArray();
		int cnt = numChars.Length;
		UISpriteAnimation ani = null;
		int iNum = 0;
		for(int i = 0;i<cnt;i++){
			ani = nums[i];
			if(ani!=null){
				// Converts the character to a digit ('7' gives frame 7), so the template's frames
				// must run in order from 0 to 9.
				iNum = int.Parse(numChars[i].ToString());
				ani.gotoAndStop(iNum);
			}
		}
		resetAlign();
	}
	void resetAlign(){
		int count = nums.Count;
		if(count <= 0)
			return ;
		int index = 0;
		UISpriteAnimation ani = null;
		UISpriteAnimation lastAni = null;
		Transform tNum = null;
		Vector3 vTrans = Vector3.zero;
		// LEFT pins the first digit at the starting position and steps right from it.
		if(AlignType == AnimNum.ALIGN_TYPE.LEFT){
			index = 1;
			ani = nums[0];
			if(ani != null){
				tNum = ani.transform;
				vTrans = tNum.localPosition;
				vTrans.x = initX;
				vTrans.y = initY;
				tNum.localPosition = vTrans;
			}
			for(;index<count;index++){
				ani = nums[index];
				if(ani != null){
					lastAni = nums[index -1];
					if(lastAni!=null){
						tNum = ani.transform;
						vTrans = tNum.localPosition;
						vTrans.x = lastAni.transform.localPosition.x + numsWidth[lastAni.currentFrame] + numsWidth[ani.currentFrame];
						vTrans.y = initY;
						tNum.localPosition = vTrans;
					}
				}
			}
		}else if(AlignType == AnimNum.ALIGN_TYPE.CENTER){
			int next = 0;
			// CENTER pins the middle digit (count/2) and walks outward both ways. For an even
			// count the anchor shifts right by its own width entry, so with 4 digits index 2 sits
			// right of initX and indices 1 and 0 go left.
			index = count/2;
			ani = nums[index];
			if(ani != null){
				tNum = ani.transform;
				vTrans = tNum.localPosition;
				if(count%2 == 0){
					vTrans.x = initX + numsWidth[ani.currentFrame];
				}else{
					vTrans.x = initX;
				}
				vTrans.y = initY;
				tNum.localPosition = vTrans;
			}

			next = index + 1;
			for(;next<count;next++){
				ani = nums[next];
				if(ani != null){
					lastAni = nums[next-1];
					if(lastAni!=null){
						tNum = ani.transform;
						vTrans = tNum.localPosition;
						vTrans.x = lastAni.transform.localPosition.x + numsWidth[lastAni.currentFrame] + numsWidth[ani.currentFrame];
						vTrans.y = initY;
						tNum.localPosition = vTrans;
					}
				}
			}
			next = index - 1;
			for(;next>=0;next--){
				ani = nums[next];
				if(ani != null){
					lastAni = nums[next+1];
					if(lastAni!=null){
						tNum = ani.transform;
						vTrans = tNum.localPosition;
						vTrans.x = lastAni.transform.localPosition.x - numsWidth[lastAni.currentFrame] - numsWidth[ani.currentFrame];
						vTrans.y = initY;
						tNum.localPosition = vTrans;
					}
				}
			}
		}else{
			// RIGHT pins the last digit at the starting position and steps left from it.
			index = count - 2;
			ani = nums[ count - 1 ];
			if(ani != null){
				tNum = ani.transform;
				vTrans = tNum.localPosition;
				vTrans.x = initX;
				vTrans.y = initY;
				tNum.localPosition = vTrans;
			}
			for(;index>=0;index--){
				ani = nums[index];
				if(ani != null){
					lastAni = nums[index + 1];
					if(lastAni!=null){
						tNum = ani.transform;
						vTrans = tNum.localPosition;
						vTrans.x = lastAni.transform.localPosition.x - numsWidth[lastAni.currentFrame] - numsWidth[ani.currentFrame];
						vTrans.y = initY;
						tNum.localPosition = vTrans;
					}
				}
			}
		}
	}

	public int curNum(){
		return numValue;
	}
}
