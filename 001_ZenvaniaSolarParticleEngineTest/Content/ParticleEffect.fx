// The particle effect: nothing in this build compiles it (the XNA stand-in keeps its source).
// Each particle is two triangles whose six vertices share its start position, velocity, random
// values and birth time; this moves, sizes, turns and colours it from its age.

float4x4 View;
float4x4 Projection;
float CurrentTime;

// A particle lives FadeIn + FadeOut seconds, fading in, then out; the multipliers scale each fade.
float FadeIn;
float FadeOut;
float FadeMultiplierIn;
float FadeMultiplierOut;

float EndVelocity;
float3 Gravity;
float3 BlackHolePosition;
float BlackHoleStrength;
float RadialGravity;

float4 MinColor;
float4 MaxColor;
float2 RotateSpeed;
float RotationVariation;
float2 StartSize;
float2 EndSize;

texture Texture;
sampler Sampler = sampler_state
{
    Texture = (Texture);
    MinFilter = Linear;
    MagFilter = Linear;
    MipFilter = Point;
    AddressU = Clamp;
    AddressV = Clamp;
};

struct VertexShaderInput
{
    float2 Corner : POSITION0;
    float3 Position : POSITION1;
    float3 Velocity : NORMAL0;
    float4 Random : COLOR0;
    float Time : TEXCOORD0;
};

struct VertexShaderOutput
{
    float4 Position : POSITION0;
    float4 Color : COLOR0;
    float2 TextureCoordinate : TEXCOORD0;
};

VertexShaderOutput ParticleVertexShader(VertexShaderInput input)
{
    VertexShaderOutput output;
    float age = CurrentTime - input.Time;
    float life = FadeIn + FadeOut;
    float normalizedAge = saturate(age / life);

    // The velocity goes from its start to EndVelocity times that over the particle's life.
    float3 position = input.Position;
    position += input.Velocity * age * (1 + (EndVelocity - 1) * normalizedAge * 0.5);
    position += 0.5 * age * age * (Gravity + RadialGravity * normalize(input.Velocity + 1e-5));
    float3 toHole = BlackHolePosition - position;
    position += normalize(toHole + 1e-5) * min(length(toHole), 0.5 * BlackHoleStrength * age * age);

    float size = lerp(lerp(StartSize.x, StartSize.y, input.Random.x), lerp(EndSize.x, EndSize.y, input.Random.y), normalizedAge);
    float angle = lerp(RotateSpeed.x, RotateSpeed.y, input.Random.w) * age + (input.Random.z - 0.5) * RotationVariation;
    float c = cos(angle), s = sin(angle);
    float2 corner = mul(input.Corner, float2x2(c, -s, s, c)) * size * 0.5;

    float4 viewPosition = mul(float4(position, 1), View);
    viewPosition.xy += corner;
    output.Position = mul(viewPosition, Projection);

    float alpha = age < FadeIn ? age / FadeIn * FadeMultiplierIn : (1 - (age - FadeIn) / FadeOut) * FadeMultiplierOut;
    output.Color = lerp(MinColor, MaxColor, input.Random.z);
    output.Color.a *= saturate(alpha);
    output.TextureCoordinate = (input.Corner + 1) * 0.5;
    return output;
}

float4 ParticlePixelShader(VertexShaderOutput input) : COLOR0
{
    return tex2D(Sampler, input.TextureCoordinate) * input.Color;
}

technique Particles
{
    pass P0
    {
        VertexShader = compile vs_2_0 ParticleVertexShader();
        PixelShader = compile ps_2_0 ParticlePixelShader();
    }
}
