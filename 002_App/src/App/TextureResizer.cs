/*
 * Resizes a Texture2D in place by nearest-neighbour or bilinear sampling and splits the output
 * rows into bands processed in parallel. ResizeCore stores the source pixels, output buffer and
 * scale factors in static fields shared by all calls. It then starts one thread per band except
 * the last, processes the last band on the calling thread and polls a counter until every band has
 * reported. Only after that are the new pixels written back to the texture.
 */
using UnityEngine;
using System;
using System.Threading;

namespace App
{
  public class TextureResizer
  {
    private static Color[] originalPixelBuffer_;
    private static Color[] resizedPixelBuffer_;
    private static int pixOriginalRowSize_;
    private static float factorX_;
    private static float factorY_;
    private static int pixResultRowSize_;
    /// <summary>
    /// Each band increments this under mtx_ when it finishes; ResizeCore waits for it to reach the
    /// band count.
    /// </summary>
    private static int handledThreadsCount_;
    private static System.Threading.Mutex mtx_;

    public static void Resize(Texture2D input, int width, int height)
    {
      ResizeCore(input, width, height, false);
    }

    public static void ResizeBilinear(Texture2D input, int width, int height)
    {
      ResizeCore(input, width, height, true);
    }

    private static void ResizeCore(Texture2D input, int width, int height, bool filter)
    {
      originalPixelBuffer_ = input.GetPixels();
      resizedPixelBuffer_ = new Color[width * height];

      if (filter)
      {
        // Maps output columns onto source positions 0..width-1, so ax + 1 stays inside the row.
        // E.g. 4 source columns to 7 output columns give a factor of 3/7, and output x = 6 samples
        // at about 2.57.
        factorX_ = 1.0f / ((float)width / (float)(input.width - 1));
        factorY_ = 1.0f / ((float)height / (float)(input.height - 1));
      }
      else
      {
        // Plain ratio for nearest sampling, e.g. 8 source columns to 4 output columns gives 2, so
        // output x reads source column 2x.
        factorX_ = ((float)input.width / (float)width);
        factorY_ = ((float)input.height / (float)height);
      }
      pixOriginalRowSize_ = input.width;
      pixResultRowSize_ = width;

      // Caps the band count at the row count. E.g. 8 cores and 100 rows give 12-row bands, and the
      // last band takes rows 84 to 99.
      int processorCount = Mathf.Min(SystemInfo.processorCount, height);
      int threadHeight = height / processorCount;

      handledThreadsCount_ = 0;

      if (mtx_ == null)
      {
        mtx_ = new System.Threading.Mutex();
      }

      if (processorCount > 1)
      {
        int i = 0;
        for (i = 0; i < processorCount - 1; ++i)
        {
          var rows = new RowRange(threadHeight * i, threadHeight * (i + 1));
          // The cast gives the conditional a delegate type; each thread gets its own RowRange.
          ParameterizedThreadStart threadFunc = filter ? (ParameterizedThreadStart)ResizeRowsBilinear : ResizeRowsNearest;
          var thread = new Thread(threadFunc);
          thread.Start(rows);
        }
        var lastRows = new RowRange(threadHeight * i, height);
        if (filter) ResizeRowsBilinear(lastRows);
        else ResizeRowsNearest(lastRows);

        // Sleeps in 1 ms steps; the calling thread's own band also increments the counter, so the
        // target is the full band count.
        while (handledThreadsCount_ < processorCount)
        {
          Thread.Sleep(1);
        }
      }
      else
      {
        // для однопоточной версии даем все в один поток
        var rows = new RowRange(0, height);
        if (filter) ResizeRowsBilinear(rows);
        else ResizeRowsNearest(rows);
      }

      // Resize changes the texture's dimensions, SetPixels fills them from the new buffer, and
      // Apply uploads the result.
      input.Resize(width, height);
      input.SetPixels(resizedPixelBuffer_);
      input.Apply();
    }

    public static void ResizeRowsBilinear(System.Object threadParam)
    {
      RowRange rows = (RowRange)threadParam;
      for (int y = rows.StartRow; y < rows.EndRow; ++y)
      {
        // Blends the source row ay with row ay + 1 by the fractional part y * factorY_ - ay.
        int ay = (int)Mathf.Floor(y * factorY_);
        int ayOffset0 = ay * pixOriginalRowSize_;
        int ayOffset1 = (ay + 1) * pixOriginalRowSize_;

        int index = y * pixResultRowSize_;
        for (int x = 0; x < pixResultRowSize_; ++x)
        {
          int ax = (int)Mathf.Floor(x * factorX_);
          float tx = x * factorX_ - ax;

          resizedPixelBuffer_[index + x] =
          Lerp(
            Lerp(originalPixelBuffer_[ayOffset0 + ax], originalPixelBuffer_[ayOffset0 + ax + 1], tx),
            Lerp(originalPixelBuffer_[ayOffset1 + ax], originalPixelBuffer_[ayOffset1 + ax + 1], tx),
            y * factorY_ - ay
          );

        }
      }

      // Several bands can finish at once, so the increment is made under the mutex.
      mtx_.WaitOne();
      handledThreadsCount_++;
      mtx_.ReleaseMutex();
    }

    public static void ResizeRowsNearest(System.Object threadParam)
    {
      RowRange rows = (RowRange)threadParam;
      for (int y = rows.StartRow; y < rows.EndRow; ++y)
      {
        // Truncating the scaled y picks the source row, and offset0 is that row's start index.
        int offset0 = (int)(factorY_ * y) * pixOriginalRowSize_;

        int index = y * pixResultRowSize_;
        for (int x = 0; x < pixResultRowSize_; ++x)
        {
          resizedPixelBuffer_[index + x] = originalPixelBuffer_[(int)(offset0 + factorX_ * x)];
        }
      }

      mtx_.WaitOne();
      handledThreadsCount_++;
      mtx_.ReleaseMutex();
    }

    // used only for bilinear interpolation
    private static Color Lerp(Color a, Color b, float t)
    {
      // Componentwise linear blend including alpha: t = 0 gives a and t = 1 gives b.
      return new Color(
          a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t,
          a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t
      );
    }

    /// <summary>
    /// Half-open band [StartRow, EndRow) of output rows, passed as the thread parameter.
    /// </summary>
    public class RowRange
    {
      public int StartRow;
      public int EndRow;

      public RowRange(int startRow, int endRow)
      {
        StartRow = startRow;
        EndRow = endRow;
      }
    }
  }
}
