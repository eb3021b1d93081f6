/* Stand-in for Shlwapi.dll on Linux under Mono: the colour functions that the program calls, on
   COLORREF values (red in the low byte, the top byte ignored) and the 0-240 scale of hue,
   luminance and saturation. */
#define HLSMAX 240
#define RGBMAX 255
#define UNDEFINED (HLSMAX * 2 / 3)

static int Clamp(int value)
{
	return value < 0 ? 0 : value > HLSMAX ? HLSMAX : value;
}

void ColorRGBToHLS(int rgb, int *hue, int *lum, int *sat)
{
	int r = rgb & 0xFF, g = (rgb >> 8) & 0xFF, b = (rgb >> 16) & 0xFF;
	int max = r > g ? (r > b ? r : b) : (g > b ? g : b);
	int min = r < g ? (r < b ? r : b) : (g < b ? g : b);
	int sum = max + min, delta = max - min;
	int l = (sum * HLSMAX + RGBMAX) / (2 * RGBMAX), h, s;

	if (delta == 0)
	{
		h = UNDEFINED;
		s = 0;
	}
	else
	{
		s = l <= HLSMAX / 2 ? (delta * HLSMAX + sum / 2) / sum
			: (delta * HLSMAX + (2 * RGBMAX - sum) / 2) / (2 * RGBMAX - sum);
		int rd = ((max - r) * (HLSMAX / 6) + delta / 2) / delta;
		int gd = ((max - g) * (HLSMAX / 6) + delta / 2) / delta;
		int bd = ((max - b) * (HLSMAX / 6) + delta / 2) / delta;
		h = r == max ? bd - gd : g == max ? HLSMAX / 3 + rd - bd : 2 * HLSMAX / 3 + gd - rd;
		if (h < 0)
			h += HLSMAX;
		if (h > HLSMAX)
			h -= HLSMAX;
	}
	*hue = h;
	*lum = l;
	*sat = s;
}

static int HueToRGB(int n1, int n2, int hue)
{
	if (hue < 0)
		hue += HLSMAX;
	if (hue > HLSMAX)
		hue -= HLSMAX;
	if (hue < HLSMAX / 6)
		return n1 + ((n2 - n1) * hue + HLSMAX / 12) / (HLSMAX / 6);
	if (hue < HLSMAX / 2)
		return n2;
	if (hue < HLSMAX * 2 / 3)
		return n1 + ((n2 - n1) * (HLSMAX * 2 / 3 - hue) + HLSMAX / 12) / (HLSMAX / 6);
	return n1;
}

int ColorHLSToRGB(short hue, short lum, short sat)
{
	int r, g, b;
	if (sat == 0)
		r = g = b = lum * RGBMAX / HLSMAX;
	else
	{
		int m2 = lum <= HLSMAX / 2 ? (lum * (HLSMAX + sat) + HLSMAX / 2) / HLSMAX
			: lum + sat - (lum * sat + HLSMAX / 2) / HLSMAX;
		int m1 = 2 * lum - m2;
		r = (HueToRGB(m1, m2, hue + HLSMAX / 3) * RGBMAX + HLSMAX / 2) / HLSMAX;
		g = (HueToRGB(m1, m2, hue) * RGBMAX + HLSMAX / 2) / HLSMAX;
		b = (HueToRGB(m1, m2, hue - HLSMAX / 3) * RGBMAX + HLSMAX / 2) / HLSMAX;
	}
	r = r > RGBMAX ? RGBMAX : r;
	g = g > RGBMAX ? RGBMAX : g;
	b = b > RGBMAX ? RGBMAX : b;
	return r | (g << 8) | (b << 16);
}

/* With scale, a positive n moves the luminance n/1000 of the way to 240 and a negative n n/1000
   of the way to 0; without it, n/1000 of 240 is added. */
int ColorAdjustLuma(int rgb, int n, int scale)
{
	int hue, lum, sat;
	ColorRGBToHLS(rgb, &hue, &lum, &sat);
	if (scale)
		lum += n > 0 ? (HLSMAX - lum) * n / 1000 : lum * n / 1000;
	else
		lum += HLSMAX * n / 1000;
	return ColorHLSToRGB((short)hue, (short)Clamp(lum), (short)sat);
}
