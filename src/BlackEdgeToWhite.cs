/*
 * Whitens dark borders of a bitmap in place and returns the same bitmap object. The pixel bytes
 * are copied out of a 24-bit lock into an array. Four scans then run: down each column, rightward
 * along each row, up each column, and leftward along each row. Each scan stores a stop position, a
 * line index and a direction code as a triple in ilist. Only after all four scans does the code
 * paint the pixels between each image edge and its stop position white, so no scan ever sees
 * another side's fill. The array is then copied back and the bitmap unlocked.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BlackEdgeToWhite
{
    public partial class BlackEdgeToWhite : UserControl
    {
        public BlackEdgeToWhite()
        {
            InitializeComponent();
        }


        // 纠边黑边补白
        public Bitmap 纠边黑边补白(Bitmap mbmp)
        {
            int w = mbmp.Width;
            int h = mbmp.Height;
            int zddat = 60; // 全白<800，黑(0,0,0)<10，边缘一般60~120 （怀疑176131边缘是170+,不作处理）
            int ilistmax = 5; // 等于最大行列*2+1

            // ilist(i+=3){ilist(i+0)判断方向边缘处起始行号；ilist(i+1)横列；ilist(i+2)0000/1111纵行/2222/3333方向}
            int[] ilist = new int[(w + h) * 6 + 1]; // +1最后方向值方便循环
            // ilisti is the next free slot in ilist. Each pass stores one triple per column or
            // row, 2w+2h triples in all, so after the four passes ilisti reaches 6(w+h) and only
            // the spare last slot stays unused.
            int ilisti = 0; // ilisti横纵坐标方向个数
                            // ===================================================================


            // *上***************************************************
            Rectangle rect = new Rectangle(0, 0, mbmp.Width, mbmp.Height);
            // Format24bppRgb gives three bytes per pixel in B, G, R order. This lock must be
            // released by the UnlockBits call at the end before the bitmap is used elsewhere.
            BitmapData bmpData = mbmp.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            int stride = bmpData.Stride; // 扫描一行像素所占字节数
            IntPtr Scan0 = bmpData.Scan0;
            // ptrbs covers h whole strides, including any padding a row carries past w*3 bytes, so
            // pixel offsets below use y*stride rather than y*w*3.
            int ptrbs = h * stride; // 全部字节数
            // 定义与行数相同的byte数组
            byte[] data = new byte[ptrbs];
            // All four scans read this copy and all fills write into it. Nothing reaches the
            // bitmap until the single copy back after the last fill.
            Marshal.Copy(Scan0, data, 0, ptrbs);
            for (long x = 0; x < w; x++)
            {
                // mc counts pixels whose gray value, round((3*B + 6*G + R) / 10), exceeds zddat.
                // It never resets inside a column, so the bright pixels need not be adjacent.
                // Example: B=50, G=70, R=40 gives 61, which counts.
                int mc = 0;
                for (long y = 0; y < h; y++)
                {
                    int b = data[(int)(y * stride + x * 3)];
                    int g = data[(int)(y * stride + x * 3 + 1)];
                    int r = data[(int)(y * stride + x * 3 + 2)];

                    // ======================记录
                    int gray = (int)System.Math.Round((b * 3 + g * 6 + r) / 10.0);
                    // The last row is tested before brightness. A column that never collects six
                    // bright pixels therefore stores h-1-5+2 = h-4 as its stop.
                    if (y == h - 1)
                    {
                        ilist[ilisti] = (int)(y - ilistmax + 2); // 正上方开始列号
                        ilisti++;
                        ilist[ilisti] = (int)x; // 纵列
                        ilisti++;
                        ilist[ilisti] = 0; // 0000纵行_1111横列_2222_3333方向
                        ilisti++;
                        break;
                    }
                    else if (gray > zddat)
                    {
                        mc++;
                        // The sixth bright pixel triggers. Example: bright pixels at rows 10 to 15
                        // trigger at y=15, which stores 15-5+2 = 12. Rows 0 to 11 of this column
                        // are later whitened.
                        if (mc > ilistmax)
                        {
                            ilist[ilisti] = (int)(y - ilistmax + 2);
                            ilisti++;
                            ilist[ilisti] = (int)x;
                            ilisti++;
                            ilist[ilisti] = 0;
                            ilisti++;
                            break;
                        }
                    }
                }
            }

            // *左***************************************************
            for (long y = 0; y < h; y++)
            {
                // Same rule along each row starting at x=0 with direction 1. The stored x-3 bounds
                // how many leading pixels of row y turn white.
                int mc = 0;
                for (long x = 0; x < w; x++)
                {
                    int b = data[(int)(y * stride + x * 3)];
                    int g = data[(int)(y * stride + x * 3 + 1)];
                    int r = data[(int)(y * stride + x * 3 + 2)];

                    // ======================记录
                    int gray = (int)System.Math.Round((b * 3 + g * 6 + r) / 10.0);
                    if (x == w - 1)
                    {
                        ilist[ilisti] = (int)(x - ilistmax + 2);
                        ilisti++;
                        ilist[ilisti] = (int)y;
                        ilisti++;
                        ilist[ilisti] = 1;
                        ilisti++;
                        break;
                    }
                    else if (gray > zddat)
                    {
                        mc++;
                        if (mc > ilistmax)
                        {
                            ilist[ilisti] = (int)(x - ilistmax + 2);
                            ilisti++;
                            ilist[ilisti] = (int)y;
                            ilisti++;
                            ilist[ilisti] = 1;
                            ilisti++;
                            break;
                        }
                    }
                }
            }

            // *下***************************************************
            for (long x = 0; x < w; x++)
            {
                int mc = 0;
                // Scans upward, and here the offset is added, so a trigger at y stores y+3. With
                // no trigger the row-0 case stores 3. The top pass then whitens rows 0 to h-5 of a
                // fully dark column, and this pass rows h-1 down to 3.
                for (long y = h - 1; y >= 0; y--)
                {
                    int b = data[(int)(y * stride + x * 3)];
                    int g = data[(int)(y * stride + x * 3 + 1)];
                    int r = data[(int)(y * stride + x * 3 + 2)];

                    // ======================记录
                    int gray = (int)System.Math.Round((b * 3 + g * 6 + r) / 10.0);
                    if (y == 0)
                    {
                        ilist[ilisti] = (int)(y + ilistmax - 2);
                        ilisti++;
                        ilist[ilisti] = (int)x;
                        ilisti++;
                        ilist[ilisti] = 2;
                        ilisti++;
                        break;
                    }
                    else if (gray > zddat)
                    {
                        mc++;
                        if (mc > ilistmax)
                        {
                            ilist[ilisti] = (int)(y + ilistmax - 2);
                            ilisti++;
                            ilist[ilisti] = (int)x;
                            ilisti++;
                            ilist[ilisti] = 2;
                            ilisti++;
                            break;
                        }
                    }
                }
            }

            // *右***************************************************
            for (long y = 0; y < h; y++)
            {
                int mc = 0;
                // Mirror of the left pass, walking from x=w-1 toward 0. A trigger at x stores x+3
                // with direction 3.
                for (long x = w - 1; x >= 0; x--)
                {
                    int b = data[(int)(y * stride + x * 3)];
                    int g = data[(int)(y * stride + x * 3 + 1)];
                    int r = data[(int)(y * stride + x * 3 + 2)];

                    // ======================记录
                    int gray = (int)System.Math.Round((b * 3 + g * 6 + r) / 10.0);
                    if (x == 0)
                    {
                        ilist[ilisti] = (int)(x + ilistmax - 2);
                        ilisti++;
                        ilist[ilisti] = (int)y;
                        ilisti++;
                        ilist[ilisti] = 3;
                        ilisti++;
                        break;
                    }
                    else if (gray > zddat)
                    {
                        mc++;
                        if (mc > ilistmax)
                        {
                            ilist[ilisti] = (int)(x + ilistmax - 2);
                            ilisti++;
                            ilist[ilisti] = (int)y;
                            ilisti++;
                            ilist[ilisti] = 3;
                            ilisti++;
                            break;
                        }
                    }
                }
            }


            // *取得横纵坐标*************************************
            for (long a = 0; a < ilisti / 3; a++)
            {
                // ilisti is always a multiple of 3, so ilisti / 3 is exactly the number of
                // triples.
                int iputw = ilist[a * 3];
                int iputh = ilist[a * 3 + 1];
                int iputfx = ilist[a * 3 + 2];

                // Each code whitens part of line iputh, painting all three bytes 0xFF. Code 0
                // covers rows 0 to stop-1 of a column, and code 1 covers columns 0 to stop-1 of a
                // row. Code 2 covers rows stop to h-1 of a column, and code 3 covers columns stop
                // to w-1 of a row. A stop of zero or below leaves a code 0 or 1 line untouched.
                if (iputfx == 0)
                {
                    for (long wn = 0; wn < iputw; wn++)
                    {
                        data[(int)(wn * stride + iputh * 3)] = 0xFF;
                        data[(int)(wn * stride + iputh * 3 + 1)] = 0xFF;
                        data[(int)(wn * stride + iputh * 3 + 2)] = 0xFF;
                    }
                }
                else if (iputfx == 1)
                {
                    for (long wn = 0; wn < iputw; wn++)
                    {
                        data[(int)(iputh * stride + wn * 3)] = 0xFF;
                        data[(int)(iputh * stride + wn * 3 + 1)] = 0xFF;
                        data[(int)(iputh * stride + wn * 3 + 2)] = 0xFF;
                    }
                }
                else if (iputfx == 2)
                {
                    for (long hn = h - 1; hn >= iputw; hn--)
                    {
                        data[(int)(hn * stride + iputh * 3)] = 0xFF;
                        data[(int)(hn * stride + iputh * 3 + 1)] = 0xFF;
                        data[(int)(hn * stride + iputh * 3 + 2)] = 0xFF;
                    }
                }
                else if (iputfx == 3)
                {
                    // The loop counts down to iputw inclusive, so the right and bottom fills
                    // whiten the stop pixel itself. The top and left fills stop one pixel short of
                    // theirs.
                    for (long wn = w - 1; wn >= iputw; wn--)
                    {
                        data[(int)(iputh * stride + wn * 3)] = 0xFF;
                        data[(int)(iputh * stride + wn * 3 + 1)] = 0xFF;
                        data[(int)(iputh * stride + wn * 3 + 2)] = 0xFF;
                    }
                }
            }

            // ===============================================================================
            // 把数组复制回BitmapData
            Marshal.Copy(data, 0, Scan0, ptrbs);

            // 解锁位图
            mbmp.UnlockBits(bmpData);
            // ===============================================================================
            return mbmp;
        }
    }
}
