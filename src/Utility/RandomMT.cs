using UnityEngine;

namespace Utility
{
	public class RandomMT
	{
		private static int N = 624;			//数列の長さ
		private static int M = 397;			//数列の内部で使われる値

		/// <summary>
		/// Public, so writing to it changes every later value.
		/// </summary>
		public uint[]	mt = new uint[N];
		/// <summary>
		/// N + 1 means never seeded; both constructors seed, so GenrandInt32's default seed 5489 is
		/// never used by instances made through them.
		/// </summary>
		private int		mti = N + 1;			//mt[N] is not any meaning 

		private static uint MATRIX_A = 0x9908b0dfU;		//コンストラクタ行列
		private static uint UPPER_MASK = 0x80000000U;	//最上位ビット 
		private static uint LOWER_MASK = 0x7fffffffU;	//最下位31ビット 

		//変更されうるmag01[x] (x=0,1) 
		static uint[] mag01 = { 0x0, MATRIX_A };

		//コンストラクタ
		public RandomMT()
		{
			InitGenrand((uint)System.Environment.TickCount);
		}

		public RandomMT(uint Seed)
		{
			InitGenrand(Seed);
		}


		/// 一様分布で 0〜1 のfloat型乱数を返す
		/// 整数1個分
		public float NextFloat()
		{
			return GenrandReal1f();
		}

		/// <summary>
		/// 一様分布で 0〜1 のdouble型乱数を返す
		/// 整数1個分
		/// </summary>
		/// <returns></returns>
		public double NextDouble()
		{
			return (double)GenrandReal1();
		}

		/// <summary>
		/// 一様分布で 指定した最小値, 最大値 の範囲内のint型乱数を返す
		/// 整数1個分
		/// </summary>
		/// <param name="minValue"></param>
		/// <param name="maxValue"></param>
		/// <returns></returns>
		public int Next(int minValue, int maxValue)
		{
			// maxValue is exclusive: Next(3, 5) gives 3 or 4. Equal bounds divide by zero and
			// throw.
			return (int)(minValue + GenrandInt31() % (maxValue - minValue));
		}

		/// <summary>
		/// 一様分布で 指定した最大値 の範囲内の int 型乱数を返す
		/// </summary>
		/// <param name="maxValue"></param>
		/// <returns></returns>
		public int Next(int maxValue)
		{
			return (int)Next(0, maxValue);
		}

		/// <summary>
		/// 符号付きのint型の乱数を返す
		/// </summary>
		/// <returns></returns>
		public int Next()
		{
			// All 32 bits are reinterpreted, so the result can be negative.
			return (int)GenrandInt32();
		}

		/// <summary>
		/// 規定のバッファに 0〜255までの乱数を転送する
		/// 法則は保障されてませんよ
		/// 整数バッファサイズ分
		/// </summary>
		/// <param name="buffer"></param>
		public void NextBytes(byte[] buffer)
		{
			for (var i = 0; i < buffer.Length; i++) {
				// Keeps only the low 8 bits.
				buffer[i] = (byte)GenrandInt31();
			}
		}

		/// <summary>
		/// boolean (true か false) を返す。
		/// </summary>
		/// <returns></returns>
		public bool NextBool()
		{
			int rnd = this.Next(2);
			return rnd == 0 ? true : false;
		}

		/// <summary>
		/// 乱数を正規分布に変える
		/// 精度は最高の状態で平均+-2σ内
		/// 整数1個分 + 小数6個分 + 除算1個分 
		/// </summary>
		/// <returns></returns>
		public float Gaussian()
		{
			// Mean of six [0,1] values: bell-shaped around 0.5 within [0,1], not a standard normal
			// value.
			float rt = 0;
			for (var i = 0; i < 6; i++) {
				rt += (float)this.NextDouble();
			}
			return rt * (1f / 6f);
		}



		/// <summary>
		/// 分散の計算をします
		/// 激しい分散：100%
		/// 通常分散：0
		/// </summary>
		/// <param name="scattered"></param>
		/// <returns></returns>
		public float Scattered(float scattered)
		{
			// Result lies in [1 - s/100, 1 + s/100]; scattered 20 gives 0.8 to 1.2.
			float rt1 = (float)((this.NextDouble() * 2.0) - 1.0);
			float rt2 = rt1 * scattered / 100f;
			float rt3 = 1f + rt2;

			return rt3;
		}




		//-----------------------------------------------------------------------------
		//  初期化処理
		//  Description:
		//   この関数は乱数の系列を初期化します
		//   同じ Seed で起動した場合、常に同じ乱数の系列を作ります。
		//   この関数はは最初に生じる乱数を指定するわけではないという点に注意してください
		//  Param:
		//   > Seed  :  random number seed（乱数の種）
		//-----------------------------------------------------------------------------
		public void InitGenrand(uint Seed)
		{
			mt[0] = Seed & 0xffffffffU;
			for (mti = 1; mti < N; mti++) {
				// The multiply wraps modulo 2^32. The loop leaves mti at N, so the first
				// GenrandInt32 regenerates the whole table.
				mt[mti] = (uint)(1812433253U * (mt[mti - 1] ^ (mt[mti - 1] >> 30)) + mti);
			}
		}

		//-----------------------------------------------------------------------------
		//  配列を元に数列を初期化する
		//-----------------------------------------------------------------------------
		public void InitByArray(uint[] init_key)
		{
			int i, j, k;
			InitGenrand(0x12bd6aa);
			i = 1; j = 0;
			// Runs at least N times; an empty init_key throws on init_key[0].
			k = (N > init_key.Length ? N : init_key.Length);
			for (; k > 0; k--) {
				mt[i] = (uint)((mt[i] ^ ((mt[i - 1] ^ (mt[i - 1] >> 30)) * 1664525U))
				 + init_key[j] + j); // 内容に関して、non linear
				i++; j++;
				if (i >= N) {
					mt[0] = mt[N - 1];
					i = 1;
				}
				if (j >= init_key.Length) j = 0;
			}
			for (k = N - 1; k > 0; k--) {
				mt[i] = (uint)((mt[i] ^ ((mt[i - 1] ^ (mt[i - 1] >> 30)) * 1566083941U)) - i); // non linear
				i++;
				if (i >= N) {
					mt[0] = mt[N - 1];
					i = 1;
				}
			}

			// Forces a non-zero state whatever the key produced.
			mt[0] = 0x80000000U; // MSB is 1; assuring non-zero initial array
			return;
		}

		//-----------------------------------------------------------------------------
		//  符号なし整数型の範囲内の数値を返す
		//  Description:
		//    この関数は符号なし整数型の範囲内の乱数を返します
		//-----------------------------------------------------------------------------
		public uint GenrandInt32()
		{
			uint y;

			// All N words are used up: regenerate the table in one pass.
			if (mti >= N) {
				//generate n new numbers at once
				//if init_genrand() is called before, default initial value is not used.
				if (mti == N + 1) {
					//if initial value is not specified, the initial value 5489 is used.
					//it is the default value
					InitGenrand(5489U);
				}

				int kk;

				//Most of them
				for (kk = 0; kk < N - M; kk++) {
					y = (mt[kk] & UPPER_MASK) | (mt[kk + 1] & LOWER_MASK);
					// The low bit of y selects from mag01: 0 adds nothing, 1 XORs MATRIX_A.
					mt[kk] = mt[kk + M] ^ (y >> 1) ^ mag01[y & 0x1U];
				}
				//last of tm[N-1] at the end
				for (; kk < N - 1; kk++) {
					y = (mt[kk] & UPPER_MASK) | (mt[kk + 1] & LOWER_MASK);
					// M - N is negative, wrapping the index back to the front of the table.
					mt[kk] = mt[kk + (M - N)] ^ (y >> 1) ^ mag01[y & 0x1U];
				}
				y = (mt[N - 1] & UPPER_MASK) | (mt[0] & LOWER_MASK);
				mt[N - 1] = mt[M - 1] ^ (y >> 1) ^ mag01[y & 0x1U];

				mti = 0;
			}

			y = mt[mti++];

			//The following "tempering(for tune)" converts the values of the output 32-bit integers equidistributoin
			y ^= (y >> 11);
			y ^= (y << 7) & 0x9d2c5680U;
			y ^= (y << 15) & 0xefc60000U;
			y ^= (y >> 18);

			return y;
		}

		/// <summary>
		/// 一様分布で int 型乱数を返す
		/// 整数1個分
		/// </summary>
		/// <returns></returns>
		public int GenrandInt31()
		{
			// Drops the low bit: 0 to 2^31 - 1.
			return (int)(GenrandInt32() >> 1);
		}


		/// <summary>
		/// [0, 1] 区間の一様実数乱数をかえす
		/// 2^32 - 1（4294967295）で割った最大32ビットの精度で乱数を得られる
		/// 整数1個分 + 実数1個分 (4byte)
		/// </summary>
		/// <returns></returns>
		public double GenrandReal1()
		{
			//divided by 2^32-1
			return GenrandInt32() * (1.0 / 4294967295.0);
		}

		/// <summary>
		/// Float rounding can make values near the top return exactly 1.
		/// </summary>
		public float GenrandReal1f()
		{
			//divided by 2^32-1
			return GenrandInt32() * (1.0f / 4294967295.0f);
		}


		/// <summary>
		/// [0, 1) 区間の一様実数乱数をかえす
		/// 2^32（4294967296）で割った最大32ビットの精度で乱数を得られる
		/// 要するに1/4294967296の小数
		/// 整数1個分 + 実数1個分 (4byte)
		/// [0, 1) 区間の一様実数乱数
		/// divided by 2^32
		/// </summary>
		/// <returns></returns>
		public double GenrandReal2()
		{
			return GenrandInt32() * (1.0 / 4294967296.0);
		}

		/// <summary>
		/// (0, 1) 区間の一様実数乱数をかえす
		/// 2^32（4294967296）で割った最大32ビットの精度で乱数を得られる
		/// 要するに1/4294967296の小数
		/// 整数1個分 + 実数1個分 (4byte)
		/// </summary>
		/// <returns></returns>
		public double GenrandReal3()
		{
			// Adding 0.5 keeps the result strictly between 0 and 1.
			return (((double)GenrandInt32()) + 0.5) * (1.0 / 4294967296.0);
		}


		/// <summary>
		/// [0, 1) 区間の一様実数乱数、53ビットの精度で生成される
		/// 整数2個分 + 実数1個分 (8byte)
		/// </summary>
		/// <returns></returns>
		public double GenrandRes53()
		{
			// 27 + 26 bits make 53: a * 2^26 + b, divided by 2^53.
			uint a = GenrandInt32() >> 5, b = GenrandInt32() >> 6;
			return (a * 67108864.0 + b) * (1.0 / 9007199254740992.0);
		}

		/// <summary>
		/// Prints fixed sequences to the console for comparison against expected output.
		/// </summary>
		public void Test()
		{
			uint[] init = { 0x123, 0x234, 0x345, 0x456 };

			InitByArray(init);
			System.Console.WriteLine("1000 outputs of genrand_int32()\n");
			for (var i = 0; i < 1000; i++) {
				uint result = GenrandInt32();
				System.Console.Write(result.ToString("d10") + " ");
				if (i % 5 == 4) System.Console.WriteLine("");
			}

			System.Console.WriteLine("\n1000 outputs of genrand_real2()");
			for (var i = 0; i < 1000; i++) {
				System.Console.Write(GenrandReal2().ToString("f8") + " ");
				if (i % 5 == 4) System.Console.WriteLine("");
			}

			InitGenrand(0x12345678);
			for (var i = 0; i < 100; i++) {
				System.Console.WriteLine(GenrandInt32().ToString("x8"));
			}
		}
	}
}
