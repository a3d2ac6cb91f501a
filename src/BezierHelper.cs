/*
 * Moves a GameObject along a cubic Bezier curve over a fixed duration, driven by Time.time. Init
 * copies four control point positions and snaps the object to the first one. Update, called each
 * frame, places the object on the curve until the end time and then at the last point. Final jumps
 * straight to the end.
 */
using UnityEngine;

    public class BezierHelper
    {
        Vector3[] pts;
        bool bAnim = false;
        float startTime;
        float endTime;
        GameObject gameObject;
        
        public BezierHelper(GameObject obj, GameObject[] bezPts, float duration)
        {
            Init(obj,bezPts,duration);
        }

        public void Init(GameObject obj, GameObject[] bezPts, float duration)
        {
            gameObject = obj;

            // Exactly four points are read, so bezPts needs at least four entries; positions are
            // copied as values, so moving the control objects later has no effect.
            pts = new Vector3[4];
            
            for(int i = 0;i < 4;i++)
                pts[i] = bezPts[i].gameObject.transform.position;

            gameObject.transform.position = pts[0];
            startTime = Time.time;
            endTime = startTime + duration;
            bAnim = true;
        }

        public bool Update()
        {
            if(bAnim == true)
            {
                if(Time.time >= endTime)
                {
                    // Animation done, stop and set to final position
                    bAnim = false;
                    gameObject.transform.position = pts[3];
                }
                else
                {
                    // animating
                    float curTime = Time.time;
                    // Normalised progress: with a duration of 2 and 0.5 s elapsed, animTime is
                    // 0.25.
                    float animTime = (curTime - startTime) / (endTime - startTime);

                    gameObject.transform.position = Interp(animTime);
                }
            }
            // Returns true once the motion has finished, including on every call after that.
            return !bAnim;
        }

        public void Final()
        {
            if(bAnim == true)
            {
                gameObject.transform.position = pts[3];
                bAnim = false;
            }
        }
        
        public Vector3 Interp(float t)
        {
            Vector3 p0 = pts[0];
            Vector3 p1 = pts[1];
            Vector3 p2 = pts[2];
            Vector3 p3 = pts[3];
            
            return cubed(1-t) * p0 + 3f * sqr(1-t) * t * p1 + 3f * (1-t) * sqr(t) * p2 + cubed(t)*p3;
        }
        
        float cubed(float f)
        {
            return f*f*f;
        }

        float sqr(float f)
        {
            return f*f;
        }
    }
