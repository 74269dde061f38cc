/*
 * Handles per-frame device input. Escape either closes the active popup or, when none is open,
 * asks GameManager for the quit popup. A hold on the first touch, or the left mouse button on
 * desktop, raises longTouchEvent once with its screen position. sumTime and longTouch are shared
 * between frames to time each hold.
 */
using UnityEngine;

public class DeviceManager : SingletonMono<DeviceManager> {
    public static event LongTouchEventHandler longTouchEvent;

    void Start () {
    }

    float sumTime = 0f;
    bool longTouch = false;

    void Update () {
        // While the game is over, an open popup is not closed by Escape.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (!SingletonMono<UIManager>.Instance.IsExistActivePopup()) {
                SingletonMono<GameManager>.Instance.GameQuitPopup();
            } else {
                if (!SingletonMono<GameManager>.Instance.isGameOver) {
                    SingletonMono<UIManager>.Instance.CloseActivePopup();
                }
            }
        }

        // The mouse is timed for as long as the button is held; releasing it resets the timer.
        if (SystemInfo.deviceType == DeviceType.Desktop) {
            if (Input.GetMouseButton(0)) {
                // Time adds up while under 0.3 s. The event fires on the first frame after the
                // threshold, and longTouch keeps it to one event per hold.
                if (sumTime < 0.3f) {
                    sumTime += Time.deltaTime;
                } else {
                    if (!longTouch) {
                        longTouch = true;
                        if (longTouchEvent != null) longTouchEvent((Vector2)Input.mousePosition);
                    }
                }
            } else {
                sumTime = 0f;
                longTouch = false;
            }
        } else {
            if (Input.touchCount > 0) {
                Touch touch = Input.GetTouch(0);
                // Only Stationary frames add time. Began, Moved and Ended restart the hold, so any
                // drag cancels a long touch.
                if (touch.phase == TouchPhase.Stationary) {
                    if (sumTime < 0.3f) {
                        sumTime += Time.deltaTime;
                    } else {
                        if (!longTouch) {
                            longTouch = true;
                            if (longTouchEvent != null) longTouchEvent(touch.position);
                        }
                    }
                } else if (touch.phase == TouchPhase.Ended) {
                    sumTime = 0f;
                    longTouch = false;
                } else if (touch.phase == TouchPhase.Began) {
                    sumTime = 0f;
                    longTouch = false;
                } else if (touch.phase == TouchPhase.Moved) {
                    sumTime = 0f;
                    longTouch = false;
                }
            }
        }
    }
}
