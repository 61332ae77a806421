/*
 * Draggable slider knob that maps its world x linearly to a value between minValue and maxValue.
 * Its track is the sliderArea BoxCollider's x bounds, inset by the knob sprite's x extent.
 * Dragging clamps the knob, recomputes the value and reports it through onStubDragged, while
 * setting CurrentValue moves the knob the opposite way.
 */
using System;
using UnityEngine;

public class MainMenu_SliderStub : MainMenu_Button
{
	Vector3 screenPoint;
    Vector3 offset;
	public MainMenu_SliderArea sliderArea;
    public float minValue = 0f;
    public float maxValue;

	private float currentValue;
	private float minPositionX;
	private float maxPositionX;
	private float sliderRange;
	private float sliderRangeValue;

	new public delegate void DelegateOnStubDragged(float value);
	public DelegateOnStubDragged onStubDragged = null;
	
	private Boolean initialized = false;

	/// <summary>
	/// Maps a value to x. With values 0..10 and a track from -2 to 2 (range 4), value 5 gives -2 +
	/// 5*4/10 = 0. The value is not clamped, so out-of-range values place the knob off the track.
	/// </summary>
	public float CurrentValue
    {
        get
        {
            return currentValue;
        }
        set
        {
            Initialize();
			currentValue = value;
			float a = value - minValue;
			float b=(a*sliderRange/sliderRangeValue);
			b=minPositionX+b;
			Vector3 newPosition=new Vector3(b, transform.position.y, transform.position.z);
			transform.position=newPosition;
        }
    }

	// Use this for initialization
	void Start()
	{
		Initialize();
	}
	
	/// <summary>
	/// Computes the bounds once. The setter calls this too, so CurrentValue can be assigned before
	/// Start runs.
	/// </summary>
	void Initialize()
	{
		if (!initialized)
		{
			initialized=true;
			minPositionX=sliderArea.GetComponent<BoxCollider>().bounds.min.x+this.GetComponent<SpriteRenderer>().sprite.bounds.extents.x;
			maxPositionX=sliderArea.GetComponent<BoxCollider>().bounds.max.x-this.GetComponent<SpriteRenderer>().sprite.bounds.extents.x;
			sliderRangeValue = maxValue - minValue;
			sliderRange = maxPositionX - minPositionX;
		}
	}
	
	/// <summary>
	/// Records the knob's screen depth and the offset from the pointer that OnMouseDrag adds back,
	/// so the knob keeps its grab point.
	/// </summary>
	void OnClicked()
    {
        screenPoint = Camera.main.WorldToScreenPoint(gameObject.transform.position);

        offset = gameObject.transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));
    }
    
    void OnMouseDrag()
    {
		// Recomputed on every drag so the limits follow the slider area if it moves.
		minPositionX=sliderArea.GetComponent<BoxCollider>().bounds.min.x+this.GetComponent<SpriteRenderer>().sprite.bounds.extents.x;
		maxPositionX=sliderArea.GetComponent<BoxCollider>().bounds.max.x-this.GetComponent<SpriteRenderer>().sprite.bounds.extents.x;
		
		Vector3 curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
        Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint) + offset;
		Vector3 curPosition2 = new Vector3(curPosition.x, transform.position.y, transform.position.z);
        if (curPosition2.x < minPositionX)
        {
            curPosition2.x = minPositionX;
        }
		else
        if (curPosition2.x > maxPositionX)
        {
            curPosition2.x = maxPositionX;
        }

        transform.position = curPosition2;
        CalculateValueForPosition(curPosition2);

        if (onStubDragged != null)
        {
            onStubDragged(currentValue);
        }
	}
	
	/// <summary>
	/// Inverse of the setter: x 0 on a -2..2 track with values 0..10 gives 0 + 2*10/4 = 5.
	/// </summary>
	void CalculateValueForPosition(Vector3 newPosition)
	{
		float a = newPosition.x - minPositionX;
		currentValue=(a * sliderRangeValue / sliderRange);
        currentValue = minValue + currentValue;
    }
}
