/*
 * Moves an object back and forth along x at a constant speed and wraps it to the opposite bound
 * when it passes one. Each pass first waits out the restart interval, then waits until the
 * accumulated time exceeds delay, and only then moves. A wrap resets both timers, so every pass
 * waits again.
 */
using UnityEngine;

public class Cloud : MonoBehaviour 
{
  #region Variables

  public float leftSide = -1;
  public float rightSide = 1;

  /// <summary>
  /// Units per second along x. The sign picks the direction and which bound triggers the wrap: a
  /// negative speed wraps past leftSide, zero or positive past rightSide.
  /// </summary>
  public float speed = 0;
  public float delay = 0;
  public float time = 0; //delay-ustawic na start

  private float intervalTime;
  public float intervalTimeBetweenRestart = 0;

  /// <summary>
  /// Cached at Start and written back each moving frame, so any other change to the transform is
  /// overwritten once the object moves.
  /// </summary>
  private Vector3 position;
  
  /// <summary>
  /// When false, Update returns at once and both timers freeze.
  /// </summary>
  public bool enabled = true;

  #endregion

  #region Methods

  void Start ()
  {
      intervalTime = intervalTimeBetweenRestart;
      position = transform.position;
  }

  void Update ()
  {
      if (!enabled) return;

      intervalTime -= Time.deltaTime;

      if (intervalTime <= 0)
      {
          time += Time.deltaTime;

          if (time > delay)
          {
              // For example, speed 2 and deltaTime 0.02 move the object 0.04 units this frame.
              position.x += Time.deltaTime*speed; //speed-X ruch w lewo prawo

              if (speed < 0)
              {
                  if (position.x < leftSide)
                  {
                      position.x = rightSide;
                      time = 0;

                      intervalTime = intervalTimeBetweenRestart;
                  }
              }
              else
              {
                  if (position.x > rightSide)
                  {
                      position.x = leftSide;
                      time = 0;

                      intervalTime = intervalTimeBetweenRestart;
                  }
              }

              transform.position = position;   
          }
      }
  }

  #endregion
}
