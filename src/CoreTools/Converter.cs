/*
 * Static helpers that log a jagged int grid as aligned text, flatten it row by row into one list,
 * and split seconds into display parts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CoreTools {
    class Converter {
        public Converter() {
        }
        //2차원 배열 패턴 출력
        public static void PrintPattern(int[][] pattern) {
            // Column count comes from the first row, so every row needs at least that many
            // entries; each value is right-aligned in four characters.
            int xLeng = pattern[0].Length;
            int yLeng = pattern.Length;

            string temp_string = string.Empty;

            for (int i = 0; i < yLeng; i++) {
                for (int j = 0; j < xLeng; j++) {
                    temp_string += $"{pattern[i][j],4}";
                }
                temp_string += "\n";
            }
            Debug.Log(temp_string);
        }

        //2차원 -> 1차원
        public static List<int> GetPattern(int[][] pattern) {
            List<int> temp_result = new List<int>();
            for (int i = 0; i < pattern.Length; i++) {
                for (int j = 0; j < pattern[i].Length; j++)
                    temp_result.Add(pattern[i][j]);
            }
            return temp_result;
        }

        /// <summary>
        /// Returns truncated [minutes, seconds, hundredths]; 125.5 gives [2, 5, 50].
        /// </summary>
        public static int[] GetTime(float time) {
            int[] temp_result = new int[3];
            temp_result[0] = (int)(time / 60);
            temp_result[1] = (int)(time % 60);
            temp_result[2] = (int)((time % 1) * 100);
            return temp_result;
        }
    }
}
